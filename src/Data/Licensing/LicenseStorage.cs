namespace ProductionZoneTemplatesApp.Data.Licensing
{
}
