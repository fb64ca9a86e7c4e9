// Stand-in for the AutoLocalization package's language list.
namespace AutoLocalization
{
    public enum AvailableLanguage
    {
        English,
        Russian,
    }
}
