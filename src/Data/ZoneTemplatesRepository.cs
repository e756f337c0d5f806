/*
 * Reads and stores the template type assigned to a production zone through the HTTP API,
 * converting between ZoneTemplateType and its integer value.
 */
namespace ProductionZoneTemplatesApp.Data;

public static class ZoneTemplatesRepository
{
    private sealed class GetResp
    {
        public Dictionary<string, int> data { get; set; } = new();
    }

    private sealed class SetReq
    {
        public int zoneId { get; set; }
        public int storeId { get; set; }
        public int templateType { get; set; }
    }

    public static async Task<ZoneTemplateType> GetTemplateAsync(int zoneId)
    {
        var resp = await ApiHttp.GetAsync<Dictionary<string, int>>($"/api/zone-templates?zoneId={zoneId}");
        // A null or empty response defaults to Production. Otherwise the first dictionary value is
        // cast to the enum, with no check that it names a defined member.
        if (resp == null || resp.Count == 0)
            return ZoneTemplateType.Production;

        return (ZoneTemplateType)resp.Values.FirstOrDefault();
    }

    public static async Task SetTemplateAsync(int zoneId, ZoneTemplateType t)
    {
        // The store id is sent as 1 on every call, whatever the zone.
        await ApiHttp.PostAsync("/api/zone-templates/set", new SetReq
        {
            zoneId = zoneId,
            storeId = 1,
            templateType = (int)t
        });
    }
}
