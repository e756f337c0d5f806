namespace ProductionZoneTemplatesApp.Services;

/// <summary>
/// States of the Terminal ↔ Hub lifecycle.
/// </summary>
public enum HubState
{
    /// <summary>No confirmed Hub; only the first-pair flow is available.</summary>
    Disconnected,
    /// <summary>Pairing started; a candidate Hub is being discovered.</summary>
    Discovered,
    /// <summary>The Terminal has been adopted by a Hub.</summary>
    Adopted,
    /// <summary>Heartbeat succeeds; full terminal functionality.</summary>
    Connected,
    /// <summary>Last Heartbeat failed; the Terminal is trying to reconnect.</summary>
    Reconnecting,
}
