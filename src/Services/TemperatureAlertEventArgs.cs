/*
 * Mutable event payload for a temperature alert; type and message default to empty strings.
 */
using System;

namespace ProductionZoneTemplatesApp.Services
{
    public class TemperatureAlertEventArgs : EventArgs
    {
        public float Temperature { get; set; }
        public string AlertType { get; set; } = "";
        public string Message { get; set; } = "";
    }
}
