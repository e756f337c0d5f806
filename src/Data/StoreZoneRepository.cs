/*
 * Wraps the server's store-zone mapping endpoints as static async calls through ApiHttp. Reads
 * turn a null response into false or an empty list. Writes post an anonymous body and return true
 * on success; any exception becomes false, so callers never see the cause.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ProductionZoneTemplatesApp.Data
{
    /// <summary>
    /// Carries only a message.
    /// </summary>
    public class SubscriptionExpiredException : Exception
    {
        public SubscriptionExpiredException(string message) : base(message) { }
    }

    public static class StoreZoneRepository
    {
        private sealed class MappingSettingDto { public bool use_store_zone_mapping { get; set; } }

        public sealed class StoreZoneDto
        {
            public int id { get; set; }
            public int store_id { get; set; }
            public int zone_id { get; set; }
            public string zone_name { get; set; } = "";
            public string store_name { get; set; } = "";
        }

        public sealed class ZoneInfoDto
        {
            public int id { get; set; }
            public string name { get; set; } = "";
        }

        public static async Task<bool> IsMappingEnabledAsync()
        {
            var val = await ApiHttp.GetAsync<MappingSettingDto>("/api/settings/store-zone-mapping");
            // A null response or a missing body reads as mapping disabled.
            return val?.use_store_zone_mapping ?? false;
        }

        public static async Task<bool> SetMappingEnabledAsync(bool enabled)
        {
            try
            {
                await ApiHttp.PostAsync<object, object>("/api/settings/store-zone-mapping", new { enabled });
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Only one filter reaches the query string; storeId wins, so storeId 3 with zoneId 7
        /// requests "/api/store-zones?storeId=3".
        /// </summary>
        public static async Task<List<StoreZoneDto>> GetAllAsync(int? storeId = null, int? zoneId = null)
        {
            var path = "/api/store-zones";
            if (storeId.HasValue) path += $"?storeId={storeId.Value}"; else if (zoneId.HasValue) path += $"?zoneId={zoneId.Value}";
            return await ApiHttp.GetAsync<List<StoreZoneDto>>(path) ?? new List<StoreZoneDto>();
        }

        public static async Task<List<ZoneInfoDto>> GetZonesForStoreAsync(int storeId)
        {
            // A null response gives an empty list, so callers can iterate without a null check.
            return await ApiHttp.GetAsync<List<ZoneInfoDto>>($"/api/stores/{storeId}/zones") ?? new List<ZoneInfoDto>();
        }

        /// <summary>
        /// Mirrors RemoveAsync: the body holds properties named storeId and zoneId.
        /// </summary>
        public static async Task<bool> AddAsync(int storeId, int zoneId)
        {
            try
            {
                await ApiHttp.PostAsync<object, object>("/api/store-zones/add", new { storeId, zoneId });
                return true;
            }
            catch { return false; }
        }

        public static async Task<bool> RemoveAsync(int storeId, int zoneId)
        {
            try
            {
                await ApiHttp.PostAsync<object, object>("/api/store-zones/remove", new { storeId, zoneId });
                return true;
            }
            catch { return false; }
        }

        public static async Task<bool> SetZonesForStoreAsync(int storeId, List<int> zoneIds)
        {
            try
            {
                // The full zoneIds list is posted in one request rather than as separate add and
                // remove calls.
                await ApiHttp.PostAsync<object, object>("/api/store-zones/set", new { storeId, zoneIds });
                return true;
            }
            catch { return false; }
        }
    }
}
