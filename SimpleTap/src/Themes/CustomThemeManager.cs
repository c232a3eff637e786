/*
 * Tracks which custom theme is current. The repository holds a flag saying whether the current
 * theme is custom, and the collection's first entry is that theme. Making a theme current moves it
 * to the front, saves every slot and then sets the flag.
 */
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap.Themes
{
    public class CustomThemeManager
    {
        private CustomThemeCollection _collection;
        private ICustomThemeRepository _repository;

        public CustomThemeManager(CustomThemeCollection collection, ICustomThemeRepository repository)
        {
            _collection = collection;
            _repository = repository;
        }

        /// <summary>
        /// Returns null when there is no collection or the flag is not set; with the flag set but
        /// no themes, Get(0) yields an empty theme.
        /// </summary>
        public CustomTheme GetCurrentCustomTheme()
        {
            CustomTheme currentCustomTheme = null;
            if (_collection != null && _repository.IsCurrentThemeCustom())
            {
                currentCustomTheme = _collection.Get(0);
            }
            return currentCustomTheme;
        }

        public void SetCustomThemeAsCurrent(CustomTheme theme)
        {
            if (_collection != null)
            {
                if (_collection.All.Contains(theme))
                {
                    _collection.Remove(theme);
                }

                _collection.Add(theme);
                _collection.Save();
                _repository.SetCurrentThemeAsBeingCustom();
            }
        }
    }
}
