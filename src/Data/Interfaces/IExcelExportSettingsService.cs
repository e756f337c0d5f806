/*
 * Declares loading, saving and reloading of Excel export settings.
 */
namespace ProductionZoneTemplatesApp.Data.Interfaces
{
    public interface IExcelExportSettingsService
    {
        ExcelExportSettings Load();
        void Save(ExcelExportSettings settings);
        void Reload();
    }
}
