/*
 * Shapes of a JSON response that carries per-product quantity predictions for a shift.
 * System.Text.Json binds them through the snake_case names given in JsonPropertyName. An
 * AiPredictionsResponse holds header fields and a list of AiPrediction items. Property
 * initializers supply values when a key is absent from the JSON, for example Shift "day" and Trend
 * "stable".
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace ProductionZoneTemplatesApp.Models
{
    public sealed class AiPredictionsResponse
    {
        [JsonPropertyName("level")]        public int Level { get; set; }
        [JsonPropertyName("total")]        public int Total { get; set; }
        [JsonPropertyName("message")]      public string Message { get; set; }
        [JsonPropertyName("generated_at")] public string? GeneratedAt { get; set; }
        [JsonPropertyName("shift")]        public string Shift { get; set; } = "day";
        /// <summary>
        /// Starts as an empty list, so a response with no predictions key still gives an empty
        /// collection. Message and GeneratedAt have no initializer and stay null when their keys
        /// are missing.
        /// </summary>
        [JsonPropertyName("predictions")]  public List<AiPrediction> Predictions { get; set; } = new();
    }

    public sealed class AiPrediction
    {
        [JsonPropertyName("product_id")]         public int ProductId { get; set; }
        [JsonPropertyName("product_name")]       public string ProductName { get; set; } = "";
        [JsonPropertyName("predicted_quantity")] public int PredictedQuantity { get; set; }
        [JsonPropertyName("confidence")]         public double Confidence { get; set; }
        [JsonPropertyName("trend")]              public string Trend { get; set; } = "stable";
        [JsonPropertyName("trend_percent")]      public double TrendPercent { get; set; }
        [JsonPropertyName("basis")]              public string Basis { get; set; } = "";
    }
}
