namespace ProductionZoneTemplatesApp.Data.Models
{
    /// <summary>
    /// Produs redus la ce are nevoie exportul Excel: id și nume.
    /// </summary>
    public sealed class ProductLite
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
    }
}
