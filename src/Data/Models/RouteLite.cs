namespace ProductionZoneTemplatesApp.Data.Models
{
    /// <summary>
    /// Rută de livrare redusă la ce are nevoie exportul Excel: id și nume.
    /// </summary>
    public sealed class RouteLite
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
    }
}
