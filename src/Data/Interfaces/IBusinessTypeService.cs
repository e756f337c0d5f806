using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ProductionZoneTemplatesApp.Data.Interfaces;

/// <summary>
/// Service pentru configurarea aplicației pe tip de business.
/// Sincronizează configurația de la server folosind license key.
/// Config-ul se salvează LOCAL pentru a funcționa și fără internet.
/// </summary>
public interface IBusinessTypeService
{
    /// <summary>
    /// Tip de business curent: "panificatie", "covrigarie", "magazin_retail", etc.
    /// </summary>
    string BusinessType { get; }

    /// <summary>
    /// Module activate: { "production": true, "delivery": true, etc. }
    /// </summary>
    Dictionary<string, bool> Modules { get; }

    /// <summary>
    /// Categorii dinamice: { "operators": [...], "formules": [...], etc. }
    /// </summary>
    Dictionary<string, object> Categories { get; }

    /// <summary>
    /// Terminologie UI: { "store": "Magazin", "zones": "Zone", etc. }
    /// </summary>
    Dictionary<string, string> Terminology { get; }

    /// <summary>
    /// Timestamp ultima sincronizare cu serverul
    /// </summary>
    DateTime? LastSync { get; }

    /// <summary>
    /// Verifică dacă modulul de producție este activ (Panificație)
    /// </summary>
    bool HasProduction { get; }

    /// <summary>
    /// Verifică dacă modulul de livrare este activ
    /// </summary>
    bool HasDelivery { get; }

    /// <summary>
    /// Numele turelor - { "T1": "Tura 1", "T2": "Tura 2" }
    /// </summary>
    Dictionary<string, string> ShiftNames { get; }

    /// <summary>
    /// Variante de produse: ["des", "crud", "congelat"]
    /// </summary>
    List<string> ProductVariants { get; }

    /// <summary>
    /// Obține un termen tradus din terminologie
    /// </summary>
    string GetTerm(string key, string defaultValue);

    // === Helper properties pentru terminologie ===
    string TermRuta { get; }
    /// <summary>
    /// These are display labels from the business type's terminology, so business types such as
    /// "panificatie" and "magazin_retail" can name the same concept differently. A sync or a manual
    /// type change can alter them, so anything showing them should re-read them after ConfigChanged
    /// rather than keep a copy from startup.
    /// </summary>
    string TermMagazin { get; }
    string TermComanda { get; }
    string TermProdus { get; }
    string TermReteta { get; }
    string TermZona { get; }
    string TermIngrediente { get; }
    string TermLivrare { get; }

    /// <summary>
    /// Eveniment declanșat când se schimbă configurația
    /// </summary>
    event EventHandler ConfigChanged;

    /// <summary>
    /// Sincronizează configurația de la server cu license key.
    /// Salvează local dacă reușește.
    /// </summary>
    Task<bool> SyncConfigAsync();

    /// <summary>
    /// Setează manual tipul de business (fallback dacă nu e sync)
    /// </summary>
    Task<bool> SetBusinessTypeAsync(string businessType);
}
