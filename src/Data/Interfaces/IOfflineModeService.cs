using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ProductionZoneTemplatesApp.Data.Interfaces;

/// <summary>
/// Serviciu pentru gestionarea modului de lucru offline.
/// În modul offline, datele se citesc din fișier Excel în loc de SQL.
/// </summary>
public interface IOfflineModeService
{
    /// <summary>
    /// Indică dacă aplicația rulează în mod offline (fără conexiune SQL sau cu Excel)
    /// </summary>
    bool IsOfflineMode { get; set; }

    /// <summary>
    /// Calea către fișierul Excel încărcat
    /// </summary>
    string? LoadedExcelPath { get; set; }

    /// <summary>
    /// Datele importate din Excel: Dictionary[RouteName][StoreName][ProductName] = Quantity
    /// </summary>
    Dictionary<string, Dictionary<string, Dictionary<string, int>>> OfflineOrders { get; }

    /// <summary>
    /// Eveniment declanșat când se schimbă modul
    /// </summary>
    event Action<bool>? OfflineModeChanged;

    /// <summary>
    /// Initializează serviciul de offline mode
    /// </summary>
    void Initialize();

    /// <summary>
    /// Încarcă datele dintr-un fișier Excel
    /// </summary>
    /// <param name="filePath">Calea către fișierul Excel</param>
    /// <returns>Tuple cu (succes, mesaj eroare, număr rute, număr produse)</returns>
    Task<(bool Success, string Message, int Routes, int Products)> LoadExcelFileAsync(string filePath);

    /// <summary>
    /// Obține comenzile pentru un magazin specific
    /// </summary>
    Dictionary<string, int> GetOrdersForStore(string routeName, string storeName);

    /// <summary>
    /// Obține totalul pentru un produs (toate rutele)
    /// </summary>
    int GetTotalForProduct(string productName);

    /// <summary>
    /// Obține lista de magazine pentru o rută
    /// </summary>
    List<string> GetStoresForRoute(string routeName);

    /// <summary>
    /// Obține lista de rute disponibile
    /// </summary>
    List<string> GetRoutes();

    /// <summary>
    /// Șterge datele încărcate și revine la mod online
    /// </summary>
    void ClearData();
}
