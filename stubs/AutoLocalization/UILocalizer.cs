// Stand-in for the AutoLocalization package's component that refreshes a Text on enable and on a language change.
using UnityEngine;
using UnityEngine.UI;

namespace AutoLocalization
{
    public class UILocalizer : MonoBehaviour
    {
        // Optional: the id whose text the Text beside this component shows.
        [SerializeField]
        protected string textId;

        LocalizationData _subscribed;

        protected virtual void OnEnable()
        {
            _subscribed = LocalizationData.Entity;
            _subscribed.OnUpdateLocalizer += UpdateUI;
            UpdateUI();
        }

        protected virtual void OnDisable()
        {
            if (_subscribed != null)
            {
                _subscribed.OnUpdateLocalizer -= UpdateUI;
                _subscribed = null;
            }
        }

        public virtual void UpdateUI()
        {
            if (string.IsNullOrEmpty(textId))
            {
                return;
            }
            var text = GetComponent<Text>();
            if (text != null)
            {
                LocalizationData localization = LocalizationData.Entity;
                text.text = localization.GetLocalizedText(textId);
                text.font = localization.GetLocalizedFont();
            }
        }
    }
}
