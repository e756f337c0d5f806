namespace ProductionZoneTemplatesApp.Services;

/// <summary>
/// Template-ul aplicat interfeței (ITemplateManager).
/// </summary>
public class TemplateInfo
{
}
