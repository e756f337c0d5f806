/*
 * Holds one ingredient's stock data for display and formats its quantity as text, scaling grams
 * and millilitres of 1000 or more to kilograms and litres.
 */
namespace ProductionZoneTemplatesApp;

public class IngredientViewModel
{
    public int Id { get; set; }
    public string Name { get; set; } = "";
    public decimal StockQty { get; set; }
    public decimal MinStock { get; set; }
    public string Unit { get; set; } = "g";
    public bool IsLow { get; set; }

    public string StockQtyFormatted
    {
        get
        {
            // Konverzija: g u kg, ml u L
            if (Unit.ToLower() == "g" || Unit.ToLower() == "grame")
            {
                // Only quantities of 1000 or more are scaled, so 1500 g shows as 1.50 kg, while
                // 999 g falls through to the plain format below.
                if (StockQty >= 1000)
                    return $"{StockQty / 1000:F2} kg";
            }
            if (Unit.ToLower() == "ml" || Unit.ToLower() == "mililitri")
            {
                if (StockQty >= 1000)
                    return $"{StockQty / 1000:F2} L";
            }
            
            // Ako ima decimalni ostatak, prikaži 2 decimale, inače cijeli broj
            if (StockQty % 1 != 0)
                return $"{StockQty:F2} {Unit}";
            
            return $"{(int)StockQty} {Unit}";
        }
    }
}
