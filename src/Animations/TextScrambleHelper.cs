using System.Windows.Controls;
using System.Windows.Threading;

namespace ProductionZoneTemplatesApp.Animations;

/// <summary>
/// Provides a scrambling text animation effect where characters cycle before settling.
/// </summary>
public static class TextScrambleHelper
{
    private const string Chars = "!@#$%^&*()_+-=[]{}|;':\",./<>?ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
    private static readonly Random _rng = new();

    /// <summary>
    /// Animates a TextBlock from scrambled text to the final text.
    /// </summary>
    /// <param name="textBlock">Target TextBlock to animate.</param>
    /// <param name="finalText">The final text to display.</param>
    /// <param name="durationMs">Total animation duration in ms.</param>
    public static void Animate(TextBlock textBlock, string finalText, int durationMs = 800)
    {
        // A null or empty text leaves the TextBlock untouched.
        if (string.IsNullOrEmpty(finalText) || textBlock == null) return;

        // Each 30 ms tick is one frame, and characters are revealed left to right at a fixed rate.
        // For example, 800 ms gives 26 frames; a 40-character text then reveals ceil(40/26) = 2
        // per frame and finishes at frame 20, about 600 ms.
        int totalFrames = Math.Max(1, durationMs / 30);
        int frame = 0;
        int charsPerFrame = Math.Max(1, (int)Math.Ceiling(finalText.Length / (double)totalFrames));

        var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(30) };
        timer.Tick += (_, _) =>
        {
            frame++;
            int revealedChars = Math.Min(finalText.Length, frame * charsPerFrame);

            // Unrevealed positions get a fresh random character every tick, so they flicker while
            // revealed ones stay fixed.
            var chars = new char[finalText.Length];
            for (int i = 0; i < finalText.Length; i++)
            {
                if (i < revealedChars)
                {
                    chars[i] = finalText[i];
                    continue;
                }

                // Keep spaces as spaces so words retain shape during scramble.
                chars[i] = finalText[i] == ' ' ? ' ' : Chars[_rng.Next(Chars.Length)];
            }

            textBlock.Text = new string(chars);

            if (revealedChars >= finalText.Length)
            {
                textBlock.Text = finalText; // exact final text
                timer.Stop();
            }
        };

        // Seed text immediately so layout doesn't flash empty content.
        textBlock.Text = new string(finalText.Select(c => c == ' ' ? ' ' : Chars[_rng.Next(Chars.Length)]).ToArray());
        timer.Start();
    }
}
