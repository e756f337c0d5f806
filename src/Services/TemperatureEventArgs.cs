/*
 * Mutable event payload with CPU, GPU and average temperatures; the average is set by the caller,
 * not computed here.
 */
using System;

namespace ProductionZoneTemplatesApp.Services
{
    public class TemperatureEventArgs : EventArgs
    {
        public float CpuTemperature { get; set; }
        public float GpuTemperature { get; set; }
        public float AverageTemperature { get; set; }
    }
}
