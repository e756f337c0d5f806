/*
 * Animates short-lived confetti bursts and endless drifting dust on a Canvas. Each spawn call adds
 * shapes to the canvas, records their physics state in the shared particle list and calls
 * StartLoop, which hooks CompositionTarget.Rendering once. OnRender then advances every particle
 * by the elapsed frame time, moves its shape and removes confetti whose life has run out. The hook
 * is dropped whenever the list becomes empty, either in OnRender or in StopFloating.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace ProductionZoneTemplatesApp.Animations;

/// <summary>
/// Lightweight particle system that renders confetti, floating dust, etc.
/// onto a WPF Canvas using CompositionTarget.Rendering for per-frame updates.
/// </summary>
public class ParticleSystem
{
    private readonly Canvas _canvas;
    private readonly List<Particle> _particles = new();
    private bool _isRunning;
    private DateTime _lastFrame;
    private EventHandler? _renderHandler;

    public ParticleSystem(Canvas canvas)
    {
        _canvas = canvas;
        // Clipping keeps particles that fly past the edges from drawing outside the canvas, and
        // turning off hit testing lets clicks reach whatever lies beneath it.
        _canvas.ClipToBounds = true;
        _canvas.IsHitTestVisible = false;
    }

    /// <summary>
    /// Spawn a confetti burst from a point.
    /// </summary>
    public void BurstConfetti(double originX, double originY, int count = 100)
    {
        for (var i = 0; i < count; i++)
        {
            var color = ConfettiColors[_rng.Next(ConfettiColors.Length)];
            // Sizes run from 3 to 8; rectangles are 0.6 times as tall as they are wide, e.g. 5 by
            // 3.
            var size = 3.0 + _rng.NextDouble() * 5;

            Shape shape = _rng.Next(2) == 0
                ? new Rectangle { Width = size, Height = size * 0.6, Fill = new SolidColorBrush(color) }
                : new Ellipse { Width = size, Height = size, Fill = new SolidColorBrush(color) };

            shape.RenderTransform = new RotateTransform();
            shape.RenderTransformOrigin = new Point(0.5, 0.5);

            Canvas.SetLeft(shape, originX);
            Canvas.SetTop(shape, originY);
            _canvas.Children.Add(shape);

            var angle = _rng.NextDouble() * Math.PI * 2;
            // Speed is 200 to 600 in a random direction, with 300 subtracted from Y so the burst
            // tends to rise (Y grows downward) before a gravity of 800 pulls it down during its
            // 2.5 s life.
            var speed = 200 + _rng.NextDouble() * 400;

            _particles.Add(new Particle
            {
                Shape = shape,
                X = originX,
                Y = originY,
                VelocityX = Math.Cos(angle) * speed,
                VelocityY = Math.Sin(angle) * speed - 300,
                Rotation = _rng.NextDouble() * 360,
                RotationSpeed = (_rng.NextDouble() - 0.5) * 720,
                Gravity = 800,
                Drag = 0.98,
                Life = 2.5,
                MaxLife = 2.5,
                Mode = ParticleMode.Confetti
            });
        }

        StartLoop();
    }

    /// <summary>
    /// Start subtle floating dust particles across the canvas.
    /// </summary>
    public void StartFloating(int count = 18)
    {
        // Falls back to 800 by 600 when the canvas has not been laid out yet, so dust can still be
        // placed before the first layout pass.
        var w = _canvas.ActualWidth > 0 ? _canvas.ActualWidth : 800;
        var h = _canvas.ActualHeight > 0 ? _canvas.ActualHeight : 600;

        for (var i = 0; i < count; i++)
        {
            var size = 2.0 + _rng.NextDouble() * 3;
            var opacity = 0.08 + _rng.NextDouble() * 0.15;

            var dot = new Ellipse
            {
                Width = size,
                Height = size,
                Fill = new SolidColorBrush(Color.FromRgb(240, 244, 248)),
                Opacity = opacity,
                IsHitTestVisible = false
            };

            var sx = _rng.NextDouble() * w;
            var sy = _rng.NextDouble() * h;
            Canvas.SetLeft(dot, sx);
            Canvas.SetTop(dot, sy);
            _canvas.Children.Add(dot);

            _particles.Add(new Particle
            {
                Shape = dot,
                X = sx,
                Y = sy,
                VelocityX = (_rng.NextDouble() - 0.5) * 8,
                VelocityY = -(10 + _rng.NextDouble() * 20), // slow drift up
                Gravity = 0,
                Drag = 1.0,
                Life = double.MaxValue, // infinite
                MaxLife = double.MaxValue,
                Mode = ParticleMode.Floating
            });
        }

        StartLoop();
    }

    /// <summary>
    /// Stop and remove all floating particles.
    /// </summary>
    public void StopFloating()
    {
        // Iterates backward so that RemoveAt does not shift items still to be visited; confetti
        // keeps running, and the loop stops only if nothing remains.
        for (var i = _particles.Count - 1; i >= 0; i--)
        {
            if (_particles[i].Mode == ParticleMode.Floating)
            {
                _canvas.Children.Remove(_particles[i].Shape);
                _particles.RemoveAt(i);
            }
        }

        if (_particles.Count == 0)
            StopLoop();
    }

    private void StartLoop()
    {
        if (_isRunning)
            return;

        _isRunning = true;
        _lastFrame = DateTime.UtcNow;
        // The delegate is kept so StopLoop can unsubscribe the same instance, while _isRunning
        // guards against subscribing twice.
        _renderHandler = (_, _) => OnRender();
        CompositionTarget.Rendering += _renderHandler;
    }

    private void StopLoop()
    {
        if (!_isRunning)
            return;

        _isRunning = false;
        if (_renderHandler != null)
            CompositionTarget.Rendering -= _renderHandler;
    }

    private void OnRender()
    {
        var now = DateTime.UtcNow;
        // Elapsed wall-clock time since the last frame; a gap over 0.1 s, e.g. 0.3 s after a
        // stall, is replaced by 0.016 s so particles don't leap.
        var dt = (now - _lastFrame).TotalSeconds;
        _lastFrame = now;

        // Cap dt to avoid huge jumps after lag spikes
        if (dt > 0.1)
            dt = 0.016;

        var canvasW = _canvas.ActualWidth;
        var canvasH = _canvas.ActualHeight;
        // Skips the frame while the canvas has no size; _lastFrame was already updated, so the
        // next frame does not see the skipped time.
        if (canvasW <= 0 || canvasH <= 0)
            return;

        for (var i = _particles.Count - 1; i >= 0; i--)
        {
            var p = _particles[i];

            p.Life -= dt;
            if (p.Life <= 0)
            {
                _canvas.Children.Remove(p.Shape);
                _particles.RemoveAt(i);
                continue;
            }

            // Physics
            p.VelocityY += p.Gravity * dt;
            // Drag scales velocity once per frame rather than per second, so confetti at 0.98
            // loses 2% of its speed on each rendered frame.
            p.VelocityX *= p.Drag;
            p.VelocityY *= p.Drag;
            p.X += p.VelocityX * dt;
            p.Y += p.VelocityY * dt;
            p.Rotation += p.RotationSpeed * dt;

            // Wrap for floating mode
            if (p.Mode == ParticleMode.Floating)
            {
                // Dust that moves more than 10 units past the top re-enters below the bottom at a
                // new random X; sideways exits wrap to the opposite edge.
                if (p.Y < -10) { p.Y = canvasH + 10; p.X = _rng.NextDouble() * canvasW; }
                if (p.X < -10) p.X = canvasW + 10;
                if (p.X > canvasW + 10) p.X = -10;
            }

            // Update visual
            Canvas.SetLeft(p.Shape, p.X);
            Canvas.SetTop(p.Shape, p.Y);

            // Fade out
            if (p.Mode == ParticleMode.Confetti && p.Life < 0.5)
                p.Shape.Opacity = p.Life / 0.5;

            if (p.Shape.RenderTransform is RotateTransform rt)
                rt.Angle = p.Rotation;
        }

        if (_particles.Count == 0)
            StopLoop();
    }

    private static readonly Color[] ConfettiColors =
    [
        Color.FromRgb(102, 126, 234),  // accent
        Color.FromRgb(118, 75, 162),   // accent-secondary
        Color.FromRgb(52, 199, 89),    // success
        Color.FromRgb(255, 149, 0),    // warning
        Color.FromRgb(255, 59, 48),    // error
        Color.FromRgb(255, 214, 10),   // gold
    ];

    private static readonly Random _rng = new();

    private enum ParticleMode { Confetti, Floating }

    /// <summary>
    /// Mutable per-particle state, kept as a class so that changes OnRender makes through p persist
    /// in the list.
    /// </summary>
    private class Particle
    {
        public Shape Shape = null!;
        public double X, Y;
        public double VelocityX, VelocityY;
        public double Rotation, RotationSpeed;
        public double Gravity, Drag;
        public double Life, MaxLife;
        public ParticleMode Mode;
    }
}
