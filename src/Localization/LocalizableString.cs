namespace Localization
{
    /// <summary>
    /// A text key that turns into the current locale's text when used as a string.
    /// </summary>
    public class LocalizableString
    {
        private readonly string _key;

        public LocalizableString(string key)
        {
            _key = key;
        }

        public static implicit operator LocalizableString(string key)
        {
            return new LocalizableString(key);
        }

        public static implicit operator string(LocalizableString localizable)
        {
            if (LocalizationManager.Instance)
                return LocalizationManager.Instance.GetLocalizedValue(localizable._key);
            return localizable._key;
        }
    }
}
