// Stand-in for the AutoLocalization package's localizer whose text id is set from code.
namespace AutoLocalization
{
    public class TextIdLocalizer : UILocalizer
    {
        public void UpdateText(string id)
        {
            textId = id;
            UpdateUI();
        }
    }
}
