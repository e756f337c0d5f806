/*
 * Enumerates zone template kinds with explicit integer values starting at zero.
 */
namespace ProductionZoneTemplatesApp.Data;

public enum ZoneTemplateType
{
    Production = 0,
    Gol = 1,
    CurataenieVara = 2,
    ControlCalitate = 3
}
