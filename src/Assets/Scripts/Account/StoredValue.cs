using System;

namespace PrireRel.Account
{
    /// <summary>
    /// One persisted value: its key, its default and a change event.
    /// </summary>
    public abstract class StoredValue<T>
    {
        protected readonly string _key;
        protected readonly DataStorage _dataStorage;
        protected readonly T _defaultValue;

        public event Action onValueChanged;

        protected StoredValue(string key, DataStorage dataStorage, T defaultValue)
        {
            _key = key;
            _dataStorage = dataStorage;
            _defaultValue = defaultValue;
        }

        public T Value
        {
            get { return Read(); }
            set
            {
                Write(value);
                if (onValueChanged != null)
                {
                    onValueChanged();
                }
            }
        }

        /// <summary>
        /// Back to the default value: the key is removed from the storage.
        /// </summary>
        public void Reset()
        {
            _dataStorage.DeleteKey(_key);
            if (onValueChanged != null)
            {
                onValueChanged();
            }
        }

        protected abstract T Read();
        protected abstract void Write(T value);
    }
}
