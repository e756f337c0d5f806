using System;
using ProductionZoneTemplatesApp.Services;

namespace ProductionZoneTemplatesApp.Data.Interfaces;

/// <summary>
/// Interface pentru template manager - permite submeniu accesul la template fără a importa ProductionPlanningPage
/// </summary>
public interface ITemplateManager
{
    /// <summary>
    /// Template-ul curent aplicat
    /// </summary>
    TemplateInfo? CurrentTemplate { get; set; }

    /// <summary>
    /// Event declanșat când template-ul se schimbă
    /// </summary>
    event EventHandler? TemplateChanged;

    /// <summary>
    /// Aplică un template nou la interfață
    /// </summary>
    void ApplyTemplate(TemplateInfo template);

    /// <summary>
    /// Actualizează proprietățile template-ului curent
    /// </summary>
    void UpdateCurrentTemplate(Action<TemplateInfo> updater);
}
