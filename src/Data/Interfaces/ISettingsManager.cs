/*
 * Declares asynchronous loading and saving of zone settings, each returning a Task.
 */
using System.Threading.Tasks;
using ProductionZoneTemplatesApp.Services;

namespace ProductionZoneTemplatesApp.Data.Interfaces;

public interface ISettingsManager
{
    Task<ZoneSettings> LoadSettingsAsync();
    Task SaveSettingsAsync(ZoneSettings settings);
}
