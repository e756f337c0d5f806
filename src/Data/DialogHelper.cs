using System.Windows;
using ProductionZoneTemplatesApp.Services;

namespace ProductionZoneTemplatesApp.Data;

/// <summary>
/// Helper pentru afișarea dialogurilor de confirmare.
/// </summary>
public static class DialogHelper
{
    /// <summary>
    /// Afișează dialog Yes/No de confirmare a ștergerii.
    /// </summary>
    public static bool ConfirmDelete(string itemName, string itemType = "element")
    {
        // The No default makes a stray Enter keep the item; only an explicit Yes returns true.
        var result = LoggedMessageBox.Show(
            $"Ești sigur că vrei să ștergi {itemType} \"{itemName}\"?\n\nAceastă acțiune nu poate fi anulată.",
            $"Confirmare ștergere {itemType}",
            MessageBoxButton.YesNo,
            MessageBoxImage.Warning,
            MessageBoxResult.No);

        return result == MessageBoxResult.Yes;
    }

    /// <summary>
    /// Afișează dialog de confirmare generic.
    /// </summary>
    public static bool Confirm(string message, string title = "Confirmare")
    {
        var result = LoggedMessageBox.Show(
            message,
            title,
            MessageBoxButton.YesNo,
            MessageBoxImage.Question,
            MessageBoxResult.No);

        return result == MessageBoxResult.Yes;
    }

    /// <summary>
    /// Validează că un număr este în intervalul dat.
    /// </summary>
    public static bool ValidateQuantity(int qty, out string errorMessage)
    {
        // The out value must be set on every path; success leaves it empty.
        errorMessage = "";

        if (qty < 0)
        {
            errorMessage = "Cantitatea nu poate fi negativă";
            return false;
        }

        // Both bounds are inclusive, so 0 and 9999 are valid quantities.
        if (qty > 9999)
        {
            errorMessage = "Cantitatea maximă este 9999";
            return false;
        }

        return true;
    }

    /// <summary>
    /// Validează că un preț este valid.
    /// </summary>
    public static bool ValidatePrice(decimal price, out string errorMessage)
    {
        errorMessage = "";

        if (price < 0)
        {
            errorMessage = "Prețul nu poate fi negativ";
            return false;
        }

        // The bound is inclusive: 99999 is accepted, 99999.01 is rejected.
        if (price > 99999)
        {
            errorMessage = "Prețul maxim este 99999";
            return false;
        }

        return true;
    }

    /// <summary>
    /// Validează că un string nu e gol și are lungime validă.
    /// </summary>
    public static bool ValidateName(string name, out string errorMessage, string fieldName = "Numele")
    {
        errorMessage = "";

        if (string.IsNullOrWhiteSpace(name))
        {
            errorMessage = $"{fieldName} nu poate fi gol";
            return false;
        }

        // This runs after the blank check, so null never reaches Length. Length counts the
        // untrimmed string, so " a " (3 chars) passes.
        if (name.Length < 2)
        {
            errorMessage = $"{fieldName} trebuie să aibă cel puțin 2 caractere";
            return false;
        }

        if (name.Length > 100)
        {
            errorMessage = $"{fieldName} nu poate depăși 100 de caractere";
            return false;
        }

        return true;
    }
}
