/*
 * Stores a mission state as one string and parses it back. Anything that does not split into
 * exactly two parts reads as the default.
 */
using System.Globalization;
using PrireRel.Challenges;

namespace PrireRel.Account
{
    /// <summary>
    /// A mission's state kept as "completed;progress", e.g. "1;3".
    /// </summary>
    public class StoredMissionStateValue : StoredValue<BaseChallenge.MissionState>
    {
        public StoredMissionStateValue(string key, DataStorage dataStorage, BaseChallenge.MissionState defaultValue)
            : base(key, dataStorage, defaultValue)
        {
        }

        protected override BaseChallenge.MissionState Read()
        {
            string stored = _dataStorage.GetString(_key, string.Empty);
            string[] parts = stored.Split(';');
            // An absent key gives an empty string, which splits into one part and so reads as the
            // default; "1;3;5" has three parts and also reads as the default.
            if (parts.Length != 2)
            {
                return _defaultValue;
            }

            // Any first part other than "1", such as "0" or "true", reads as not completed.
            bool completed = parts[0] == "1";
            // int.Parse throws on a non-integer progress such as "1;x".
            int progress = int.Parse(parts[1], CultureInfo.InvariantCulture);
            return new BaseChallenge.MissionState(completed, progress);
        }

        protected override void Write(BaseChallenge.MissionState value)
        {
            // Invariant culture keeps the written number parseable by Read on any device locale.
            string stored = (value.complited ? "1" : "0") + ";" + value.progress.ToString(CultureInfo.InvariantCulture);
            _dataStorage.SetString(_key, stored);
        }
    }
}
