/*
 * Immutable event payload for a subscription warning: days left, whether a grace period applies,
 * grace days left and a renewal URL, all set once through the constructor.
 */
using System;

namespace ProductionZoneTemplatesApp.Services
{
    public class SubscriptionWarningEventArgs : EventArgs
    {
        public int DaysRemaining { get; }
        public bool IsGracePeriod { get; }
        public int GraceDaysRemaining { get; }
        public string RenewUrl { get; }

        public SubscriptionWarningEventArgs(int daysRemaining, bool isGracePeriod, int graceDaysRemaining, string renewUrl)
        {
            DaysRemaining = daysRemaining;
            IsGracePeriod = isGracePeriod;
            GraceDaysRemaining = graceDaysRemaining;
            RenewUrl = renewUrl;
        }
    }
}
