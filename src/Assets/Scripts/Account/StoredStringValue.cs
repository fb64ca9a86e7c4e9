/*
 * Stores a string under its key; an absent key reads as the constructor's default, which is empty
 * for CurrentWord.
 */
namespace PrireRel.Account
{
    public class StoredStringValue : StoredValue<string>
    {
        public StoredStringValue(string key, DataStorage dataStorage, string defaultValue)
            : base(key, dataStorage, defaultValue)
        {
        }

        protected override string Read()
        {
            return _dataStorage.GetString(_key, _defaultValue);
        }

        protected override void Write(string value)
        {
            _dataStorage.SetString(_key, value);
        }
    }
}
