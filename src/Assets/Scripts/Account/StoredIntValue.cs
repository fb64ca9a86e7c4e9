/*
 * Stores an int under its key; an absent key, including one removed by Reset, reads as the
 * constructor's default.
 */
namespace PrireRel.Account
{
    public class StoredIntValue : StoredValue<int>
    {
        public StoredIntValue(string key, DataStorage dataStorage, int defaultValue)
            : base(key, dataStorage, defaultValue)
        {
        }

        protected override int Read()
        {
            return _dataStorage.GetInt(_key, _defaultValue);
        }

        protected override void Write(int value)
        {
            _dataStorage.SetInt(_key, value);
        }
    }
}
