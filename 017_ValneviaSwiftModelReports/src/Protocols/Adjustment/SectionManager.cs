/*
 * Keeps a list of marker objects that mirrors, one to one and in the same order, the sections of a
 * loaded Word template, so a marker's index in the list is its section's index in the document.
 * Callers pass the static markers to fetch a section or to drop optional ones. Each removal
 * deletes from both the list and the document at the same index, which keeps them aligned. The
 * mapping holds only if the template's sections appear in exactly the order the constructor lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.DocIO.DLS;

namespace Valnevia.Swift.Model.Reports.Protocols.Adjustment
{
    public class SectionManager
    {
        /// <summary>
        /// Marker matched by reference, since Equals is not overridden; Name appears only in
        /// exception messages.
        /// </summary>
        public class Section
        {
            public Section(bool isRemovable = false, string name = "Без имени")
            {
                IsRemovable = isRemovable;
                Name = name;
            }

            public bool IsRemovable { get; }
            public string Name { get; }
        }

        /// <summary>
        /// Shared by every manager instance. Private markers are fixed parts of the template and
        /// cannot be passed in from outside; public removable ones can be dropped. TariffDays is
        /// public but not removable, so GetSection works on it and RemoveSection throws.
        /// </summary>
        private static readonly Section Header = new Section();
        public static readonly Section Gsm = new Section(true, "Gsm");
        private static readonly Section Tariffs = new Section();
        public static readonly Section TariffDays = new Section();
        public static readonly Section TariffWeeks = new Section(true, "TariffWeeks");
        public static readonly Section TariffSeasons = new Section(true, "TariffSeasons");
        public static readonly Section TariffSpecialDays = new Section(true, "TariffSpecialDays");
        private static readonly Section DisplayConfiguration = new Section();
        private static readonly Section ThresholdsTitle = new Section();
        public static readonly Section ThresholdsSubtitle = new Section(true, "ThresholdsSubtitle");
        public static readonly Section ThresholdsTable = new Section(true, "ThresholdsTable");
        private static readonly Section ThresholdsSpodesTitle = new Section();
        public static readonly Section ThresholdsSpodesSubtitle = new Section(true, "ThresholdsSpodesSubtitle");
        public static readonly Section ThresholdsSpodesTable = new Section(true, "ThresholdsSpodesTable");
        private static readonly Section PowerManagementTable = new Section();
        public static readonly Section PowerManagementThresholdsNotExist = new Section(true, "PowerManagementThresholdsNotExist");
        public static readonly Section PowerManagementThresholds = new Section(true, "PowerManagementThresholds");
        private static readonly Section Measurement = new Section();
        private static readonly Section EnergyAndDiagnostics = new Section();
        public static readonly Section Transformators = new Section(true, "Transformators");
        private static readonly Section Footer = new Section();

        /// <summary>
        /// Position i here corresponds to _doc.Sections[i]; both shrink together on removal.
        /// </summary>
        private readonly List<Section> _sections;
        private readonly WordDocument _doc;

        /// <summary>
        /// Класс содержит все секции, а также методы для манипуляций с ними
        /// </summary>
        /// <param name="doc">Документ, с которым будем работать</param>
        /// <exception cref="NullReferenceException">Документ не указан</exception>
        public SectionManager(WordDocument doc)
        {
            // если добавляете свою секцию - обязательно добавляйте её в этот массив

            // IMPORTANT
            // это очень важный массив
            // с его помощью организованы основные операции по манипулированию секциями
            // в порядке следования (так же, как записано ниже!) секции размещаются на страницах итогового документа
            // поэтому НЕ ПЕРЕПУТАЙТЕ ПОРЯДОК ЭЛЕМЕНТОВ!!!
            _sections = new List<Section>
            {
                Header,
                Gsm,
                Tariffs,
                TariffDays,
                TariffWeeks,
                TariffSeasons,
                TariffSpecialDays,
                DisplayConfiguration,
                ThresholdsTitle,
                ThresholdsSubtitle,
                ThresholdsTable,
                ThresholdsSpodesTitle,
                ThresholdsSpodesSubtitle,
                ThresholdsSpodesTable,
                PowerManagementTable,
                PowerManagementThresholdsNotExist,
                PowerManagementThresholds,
                Measurement,
                EnergyAndDiagnostics,
                Transformators,
                Footer
            };

            // The list is built first; a null document then throws NullReferenceException with the
            // message "doc".
            _doc = doc ?? throw new NullReferenceException(@"doc");
        }

        public void RemoveSection(Section sectionMappedObject)
        {
            // Checked before presence, so a non-removable marker always throws, even when it is
            // still tracked.
            if (!sectionMappedObject.IsRemovable) throw new InvalidOperationException(@"Секцию "+sectionMappedObject.Name+@" нельзя удалять!");

            if (_sections.Contains(sectionMappedObject))
            {
                // Index taken before removing from the list. Example: removing Gsm (index 1)
                // deletes document section 1, after which Tariffs sits at index 1 in both.
                var sectionIndex = GetSectionIndex(sectionMappedObject);

                _sections.Remove(sectionMappedObject);
                _doc.Sections.RemoveAt(sectionIndex);
            }
            else
            {
                // Removing the same marker twice throws here.
                throw new InvalidOperationException(@"Секция " + sectionMappedObject.Name + @" уже была удалена");
            }
        }

        public WSection GetSection(Section sectionMappedObject)
        { 
            if (_sections.Contains(sectionMappedObject))
            {
                // The index reflects earlier removals, so it points at the section's current
                // position in the document.
                return _doc.Sections[GetSectionIndex(sectionMappedObject)];
            }
            else
            {
                throw new InvalidOperationException(@"Не найдена секция " + sectionMappedObject.Name);
            }
        }

        public void RemoveAll()
        {
            // ToList snapshots the removable markers because RemoveSection edits _sections during
            // the loop. Only markers still present are included, so earlier removals do not cause
            // a throw. With none removed yet, 11 of the 21 go and 10 remain.
            foreach (var section in _sections.Where(s => s.IsRemovable).ToList())
            {
                RemoveSection(section);
            }
        }

        public int GetSectionsCount()
        {
            // Counts tracked markers, which stays equal to the document's section count while the
            // two are aligned.
            return _sections.Count;
        }

        private int GetSectionIndex(Section sectionMappedObject)
        {
            // Reference lookup; callers check Contains first, so -1 is not returned on their
            // paths.
            return _sections.IndexOf(sectionMappedObject);
        }
    }
}
