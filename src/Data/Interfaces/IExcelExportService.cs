/*
 * Declares two file exports that share one settings object: a zone's production figures and
 * per-route delivery quantities.
 */
using System.Collections.Generic;
using ProductionZoneTemplatesApp.Data.Models;

namespace ProductionZoneTemplatesApp.Data.Interfaces
{
    public interface IExcelExportService
    {
        /// <summary>
        /// Takes four separate integer-keyed count maps alongside the product list.
        /// </summary>
        void ExportProduction(
            string filePath,
            ExcelExportSettings settings,
            string zoneName,
            List<ProductLite> products,
            Dictionary<int, int> demand,
            Dictionary<int, int> remaining,
            Dictionary<int, int> stock,
            Dictionary<int, int> produced
        );

        /// <summary>
        /// routeData nests two integer-keyed levels that end in integer quantities.
        /// </summary>
        void ExportDelivery(
            string filePath,
            ExcelExportSettings settings,
            List<RouteLite> routes,
            List<ProductLite> products,
            Dictionary<int, Dictionary<int, int>> routeData
        );
    }
}
