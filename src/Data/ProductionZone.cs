namespace ProductionZoneTemplatesApp.Data;

/// <summary>
/// Zonă de producție, așa cum o întoarce ZonesRepository.
/// </summary>
public sealed class ProductionZone
{
    public int Id { get; set; }
    public string Name { get; set; } = "";
}
