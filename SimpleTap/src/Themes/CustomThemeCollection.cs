/*
 * Holds the custom themes read from the repository as an ordered list and writes that list back
 * slot by slot. Add inserts at index 0, so the newest theme comes first. The repository is read in
 * the constructor, again by FetchAll, and lazily by All if the list has been set to null. Save
 * compacts the list into slots 0 to n-1.
 */
using System;
using System.Collections.Generic;
using Evritra.TELREVEX.Core.Logging;

namespace Evritra.SimpleTap.Themes
{
    public class CustomThemeCollection
    {
        private IList<CustomTheme> _list;
        private ICustomThemeRepository _repository;

        public CustomThemeCollection(ICustomThemeRepository repository)
        {
            _list = new List<CustomTheme>();
            _repository = repository;
            _list = FetchAll();
        }
        public IList<CustomTheme> All
        {
            get
            {
                if (_list == null)
                {
                    _list = FetchAll();
                }
                return _list;
            }
            set
            {
                _list = value;
            }
        }

        public IList<CustomTheme> FetchAll()
        {
            _list = _repository.GetCustomThemes();
            return _list;
        }

        /// <summary>
        /// Index 0 is the front of the list; CustomThemeManager treats that entry as the current
        /// custom theme.
        /// </summary>
        public void Add(CustomTheme theme)
        {
            All.Insert(0, theme);
        }

        public void RemoveAt(int number)
        {
            All.RemoveAt(number);
        }

        public void Remove(CustomTheme theme)
        {
            if (All.Contains(theme))
            {
                All.Remove(theme);
            }
        }

        /// <summary>
        /// Returns a new empty CustomTheme, not null, when the index is past the end of the list.
        /// </summary>
        public CustomTheme Get(int number)
        {
            CustomTheme customTheme = new CustomTheme();
            if (number < All.Count)
            {
                customTheme = All[number];
            }
            return customTheme;
        }

        /// <summary>
        /// Writes entry i to slot i. An entry that fails IsValid is written as an empty theme, so
        /// slot positions stay in step with the list. For example, a 2-theme list with a limit of 6
        /// fills slots 0 and 1, and the loop below then checks slots 2 to 5.
        /// </summary>
        public void Save()
        {
            int number = 0;
            for (int index = 0; index < All.Count; index++)
            {
                 if (All[index].IsValid()) 
                {
                     _repository.SetCustomTheme(number, All[index]);
                     number++;
                }
                else
                {
                    _repository.SetCustomTheme(number, new CustomTheme());
                    number++;
                }
            }
            // Slots after the list that still hold a theme are emptied, so a removed or skipped
            // theme is not read back again.
            int limit = _repository.GetMaximumLimit();
            for (; number < limit; number++)
            {
                if (!string.IsNullOrEmpty(_repository.GetSpecificTheme(number).Source))
                {
                    _repository.SetCustomTheme(number, new CustomTheme());
                }
            }
        }
    }
}
