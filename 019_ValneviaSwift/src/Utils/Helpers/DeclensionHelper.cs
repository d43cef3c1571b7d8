namespace Valnevia.Swift.Utils.Helpers
{
    public static class DeclensionHelper
    {
        /// <summary>
        /// Picks the form for phrases like "N items": the first argument for 1, the second for 2 to
        /// 4, the third for 5 to 20.
        /// </summary>
        public static string GetDeclensionOfNoun(int count, string nominativeSingular, string genitiveSingular, string genitivePlural)
        {
            // Исключения согласно правилам русского языка
            if (count < 21)
            {
                // Counts 0 and 5 fall through and reach genitivePlural through the last-digit
                // rules below.
                if (count == 1)
                    return nominativeSingular;
                if (count >= 2 && count <= 4)
                    return genitiveSingular;
                if (count >= 6 && count <= 20)
                    return genitivePlural;
            }

            // Если сумма десятков и единиц не кратна десяти
            int unit = count % 10;

            // ... заканчивается на "0"
            if (unit == 0)
                return genitivePlural;

            //... заканчивается на "1"
            if (unit == 1)
                return nominativeSingular;

            //... на 2, 3, 4.
            if (unit >= 2 && unit <= 4)
                return genitiveSingular;

            return genitivePlural;
        }
    }
}
