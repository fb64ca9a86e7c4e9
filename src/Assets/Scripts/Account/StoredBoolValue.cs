/*
 * Stores a bool as the int 1 or 0. Any nonzero stored int reads as true, and an absent key reads
 * as the default.
 */
namespace PrireRel.Account
{
    /// <summary>
    /// A flag kept as 1 or 0.
    /// </summary>
    public class StoredBoolValue : StoredValue<bool>
    {
        public StoredBoolValue(string key, DataStorage dataStorage, bool defaultValue)
            : base(key, dataStorage, defaultValue)
        {
        }

        protected override bool Read()
        {
            return _dataStorage.GetInt(_key, _defaultValue ? 1 : 0) != 0;
        }

        protected override void Write(bool value)
        {
            _dataStorage.SetInt(_key, value ? 1 : 0);
        }
    }
}
