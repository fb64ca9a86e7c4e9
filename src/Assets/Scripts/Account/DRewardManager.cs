using System;
using System.Globalization;

namespace PrireRel.Account
{
    /// <summary>
    /// The daily reward: it can be claimed once per calendar day of the device clock.
    /// </summary>
    public class DRewardManager
    {
        private readonly StoredStringValue _lastRewardDay;

        public DRewardManager(DataStorage dataStorage)
        {
            _lastRewardDay = new StoredStringValue("DRewardLastDay", dataStorage, string.Empty);
        }

        public bool IsRewardReady
        {
            get { return _lastRewardDay.Value != Today; }
        }

        /// <summary>
        /// Marks today's reward as claimed; false when it was already claimed today.
        /// </summary>
        public bool TryOpenReward()
        {
            if (!IsRewardReady)
            {
                return false;
            }

            _lastRewardDay.Value = Today;
            return true;
        }

        private static string Today
        {
            get { return DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
        }
    }
}
