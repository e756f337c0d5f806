/*
 * Names the two export kinds, production and delivery, without explicit values.
 */
namespace ProductionZoneTemplatesApp;

public enum ExportMode
{
    Production,
    Delivery
}
