/*
 * Two plain data classes hold the same business-type settings: module on/off flags, categories and
 * terminology, each keyed by string. The second class also has an optional last-sync time, which
 * sets a stored copy apart.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Sockets;
using System.Text.Json;

namespace ProductionZoneTemplatesApp.Services;

public class BusinessTypeConfigResponse
{
    public string BusinessType { get; set; }
    public Dictionary<string, bool> Modules { get; set; }
    public Dictionary<string, object> Categories { get; set; }
    public Dictionary<string, string> Terminology { get; set; }
}

public class BusinessTypeCachedConfig
{
    public string BusinessType { get; set; }
    public Dictionary<string, bool> Modules { get; set; }
    public Dictionary<string, object> Categories { get; set; }
    public Dictionary<string, string> Terminology { get; set; }
    /// <summary>
    /// This is null until a time is assigned, because nothing shown here sets a default.
    /// </summary>
    public DateTime? LastSync { get; set; }
}
