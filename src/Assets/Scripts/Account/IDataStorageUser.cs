namespace PrireRel.Account
{
    /// <summary>
    /// A component that keeps its own values in the account's storage and is wiped by a progress reset.
    /// </summary>
    public interface IDataStorageUser
    {
        void Init(DataStorage dataStorage);
        void OnReset();
    }
}
