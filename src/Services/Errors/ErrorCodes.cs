/*
 * Maps a failed API call to one entry of a fixed code registry, logs it through Serilog, and wraps
 * it in an ApiException that carries the entry's Romanian friendly text. The call is described by
 * its HTTP status, which is null when no response arrived, and its request URL. Build calls
 * Resolve, which normalizes the URL, scores every entry with Score and MatchesPattern, and picks
 * the highest score. Registry order matters, because a tie goes to the entry listed earlier. Apart
 * from the read-only registry, the class keeps no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Serilog;

namespace ProductionZoneTemplatesApp.Services.Errors
{
    public static class ErrorCodes
    {
        /// <summary>
        /// A null HttpStatus matches any status, and an EndpointPattern of "*" matches any URL; in
        /// other patterns "*" stands for part of one path segment. When scores are equal the entry
        /// listed first wins, so E9001 comes before E9999 and takes network errors whose URL
        /// matches no specific pattern.
        /// </summary>
        public static readonly IReadOnlyList<Entry> All = new List<Entry>
        {
            new("E1001", 401, "*",                              "Sesiunea a expirat. Te rugăm să te autentifici din nou.",
                                "API a întors 401. Verifică token-ul JWT, expiry-ul sau dacă X-API-Key e setat corect în %LocalAppData%/{App}/api_key.txt."),
            new("E1002", 402, "*",                              "Abonamentul a expirat. Reînnoiește din contul tău.",
                                "API 402 — subscription expired. Verifică belnevel_platform.subscriptions pentru company_id, status='active', period_end > NOW()."),
            new("E1003", 403, "*",                              "Această funcție nu e disponibilă în planul tău. Treci pe Pro sau Standard.",
                                "API 403 — feature gating. Verifică packages.features JSON pentru pachetul curent al companiei și /licenses/verify răspuns top-level."),
            new("E1004", 404, "/api/license/*",                 "Licența nu a fost găsită. Reactivează aplicația.",
                                "Licența pentru device_id curent nu există în tabelul licenses. Verifică lorvonix_{slug}.licenses + license_activated.flag."),

            new("E2101", 404, "/api/recipes/product/*",         "Nu există rețetă pentru acest produs. Adaugă una din ecranul Rețete.",
                                "Tabela lorvonix_{slug}.recipes nu are rând pentru product_id-ul din URL. Eroare normală pentru produse fără rețetă."),
            new("E2102", 500, "/api/recipes/*",                 "Nu am putut încărca rețetele. Reîncearcă în câteva secunde.",
                                "Server 500 pe /api/recipes/*. Verifică journalctl -u platform-api pentru stack-trace SQL. Posibil schemă recipes_items inconsistentă."),
            new("E2103", null, "/api/recipes/save*",            "Nu am putut salva rețeta. Verifică datele și încearcă din nou.",
                                "Eșec save recipe — poate fi 4xx (validare) sau 5xx (DB). Citește RawBody în log pentru detail."),

            new("E3001", 500, "/api/zones",                     "Nu am putut încărca zonele de producție.",
                                "Server 500 pe /api/zones. CAUZA CUNOSCUTĂ: ORDER BY pe coloană inexistentă în production_zones (ex: sort_order). Vezi api_compat.py:152."),
            new("E3002", null, "/api/production-zones/add",     "Nu am putut crea zona. Verifică numele și încearcă din nou.",
                                "POST /production-zones/add eșuat. Verifică unique constraint pe nume + has_zones feature gating pentru pachetul companiei."),
            new("E3003", 404, "/api/zones/*/templates",         "Zona nu mai există sau nu are template-uri.",
                                "GET template-uri pentru zonă — verifică zone_id e încă în production_zones și zone_templates are rânduri."),

            new("E4001", 404, "/api/orders/*",                  "Comanda nu mai există sau a fost ștearsă.",
                                "Order ID lipsește din orders_day/orders_night. Verifică tab-ul curent (zi/noapte) corect și orders nu a fost archivat."),
            new("E4002", 500, "/api/orders*",                   "Nu am putut încărca comenzile. Reîncearcă.",
                                "Server 500 pe /api/orders*. Cel mai probabil migration 013_orders_day_night_split incompletă sau companion DB lipsește la slug-ul curent."),
            new("E4003", null, "/api/orders/lock*",             "Nu am putut bloca/debloca comanda. Reîncearcă.",
                                "POST /api/orders/lock — concurență (alt user a blocat) sau comandă deja archivată. Verifică orders.lock_owner."),
            new("E4004", null, "/api/orders/save*",             "Nu am putut salva comanda. Verifică conexiunea și încearcă din nou.",
                                "Save order eșuat. Citește RawBody pentru validation errors din FastAPI."),

            new("E5001", null, "/api/stock*",                   "Nu am putut încărca stocul.",
                                "Endpoint /api/stock* eșuat. Verifică has_inventory feature pentru pachet + tabela stock_items există în lorvonix_{slug}."),
            new("E5002", null, "/api/fefo*",                    "Operațiunea FEFO a eșuat. Verifică datele scanate.",
                                "FEFO scan eșuat — verifică batch/box exists și data expirării e validă. Posibil race condition cu altă scanare."),

            new("E6001", null, "/api/sync*",                    "Sincronizarea cu serverul a eșuat. Lucrezi în mod offline.",
                                "Sync endpoint eșuat. Verifică OfflineModeService + ce queue-uri sunt în pending."),
            new("E6002", null, "/api/sync/heartbeat",           "Conexiunea cu serverul s-a întrerupt. Reîncearcă.",
                                "Heartbeat eșuat — server down sau LAN/Cloudflare blocked. Verifică ApiBaseUrl + ApiBackupUrl în config.json."),

            new("E9001", null, "*",                             "Nu am putut contacta serverul. Verifică internetul și încearcă din nou.",
                                "Network/connectivity error fără răspuns HTTP. ex.InnerException ar trebui să conțină HttpRequestException sau TaskCanceledException."),
            new("E9400", 400, "*",                              "Cererea nu a fost validă. Verifică datele introduse.",
                                "Generic 400 — validation error neacoperit specific. Citește RawBody pentru FastAPI validation detail."),
            new("E9500", 500, "*",                              "A apărut o eroare pe server. Echipa a fost notificată.",
                                "Generic 500 — eroare neașteptată pe server. Verifică journalctl -u platform-api în jurul timestamp-ului din log."),
            new("E9999", null, "*",                             "A apărut o eroare neașteptată. Reîncearcă sau contactează suportul.",
                                "Fallback final pentru orice ApiException neclasificată. Indică un cod nou ar trebui adăugat în registry."),
        };

        /// <summary>
        /// DevNote is troubleshooting text that is never copied out. Build puts only Code and
        /// FriendlyRo into the ApiException, together with the caller's own status, URL and body.
        /// </summary>
        public sealed record Entry(
            string Code,
            int? HttpStatus,
            string EndpointPattern,
            string FriendlyRo,
            string DevNote);

        public static Entry Resolve(int? httpStatus, string url)
        {
            var normalizedUrl = NormalizeUrl(url ?? "");

            // OrderByDescending is a stable sort, so entries with equal scores keep registry order
            // and FirstOrDefault takes the earliest. Example: status 404 with URL
            // "/api/recipes/product/12?x=1" normalizes to "/api/recipes/product/12". E2101 scores
            // 10+5=15 and E9999 scores 0, while the other 404 entries fail their patterns, so
            // E2101 is returned.
            var best = All
                .Select(e => (entry: e, score: Score(e, httpStatus, normalizedUrl)))
                .Where(t => t.score >= 0)
                .OrderByDescending(t => t.score)
                .Select(t => t.entry)
                .FirstOrDefault();

            // Reached only when no entry scored zero or more.
            return best ?? All.First(e => e.Code == "E9999");
        }

        /// <summary>
        /// Callers pass a null httpStatus for failures with no HTTP response, so that Resolve can
        /// choose the network code. The exception keeps the full raw body, and the log gets the
        /// body cut to 500 characters.
        /// </summary>
        public static ApiException Build(int? httpStatus, string url, string rawBody, Exception? inner = null)
        {
            var entry = Resolve(httpStatus, url);

            // A logging failure is swallowed, so the exception is still built and returned.
            try
            {
                Log.Warning("[API_ERROR] code={Code} status={Status} url={Url} body={Body}",
                    entry.Code, httpStatus, url, Truncate(rawBody, 500));
            }
            catch {}

            return new ApiException(entry.Code, entry.FriendlyRo, httpStatus, url, rawBody, inner);
        }

        /// <summary>
        /// Makes URLs comparable with patterns by dropping the query string and trailing slashes
        /// and by ensuring a leading slash. Example: "api/zones/?a=1" becomes "api/zones/", then
        /// "api/zones", then "/api/zones". An empty string becomes "/".
        /// </summary>
        private static string NormalizeUrl(string url)
        {
            var qi = url.IndexOf('?');
            if (qi >= 0) url = url[..qi];
            url = url.TrimEnd('/');
            if (!url.StartsWith("/")) url = "/" + url;
            return url;
        }

        /// <summary>
        /// Returns -1 to exclude the entry. Otherwise it returns a specificity score: 10 for a
        /// fixed status, 5 for any pattern other than bare "*", and 3 more for a pattern with no
        /// wildcard. Example: status 500 on "/api/zones" gives E3001 18, E9500 10 and E9999 0.
        /// </summary>
        private static int Score(Entry e, int? status, string normalizedUrl)
        {
            if (e.HttpStatus != null && e.HttpStatus != status) return -1;
            if (e.Code == "E9001" && status != null) return -1; // doar erori de rețea, fără răspuns HTTP
            if (!MatchesPattern(e.EndpointPattern, normalizedUrl)) return -1;

            int score = 0;
            if (e.HttpStatus != null) score += 10;
            if (e.EndpointPattern != "*") score += 5;
            if (!e.EndpointPattern.Contains('*')) score += 3;

            return score;
        }

        /// <summary>
        /// Builds an anchored, case-insensitive regex from the escaped pattern. "**" becomes ".*",
        /// which crosses slashes, and "*" becomes "[^/]*", which stays inside one segment. The "**"
        /// replacement runs first, because otherwise it would turn into two single-segment
        /// wildcards. Example: "/api/sync*" matches "/api/sync" and "/api/syncall" but not
        /// "/api/sync/heartbeat", which E6002 scores 8 instead.
        /// </summary>
        private static bool MatchesPattern(string pattern, string url)
        {
            if (pattern == "*") return true;
            var rx = "^" + Regex
                .Escape(pattern)
                .Replace("\\*\\*", ".*")
                .Replace("\\*", "[^/]*") + "$";
            return Regex.IsMatch(url, rx, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Null or empty input gives an empty string. Longer text is cut to max characters, and an
        /// ellipsis is appended.
        /// </summary>
        private static string Truncate(string s, int max)
            => string.IsNullOrEmpty(s) ? "" : (s.Length <= max ? s : s[..max] + "…");
    }
}
