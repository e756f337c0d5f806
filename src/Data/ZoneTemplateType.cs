namespace ProductionZoneTemplatesApp.Data;

public enum ZoneTemplateType
{
    Production,
    Delivery
}
