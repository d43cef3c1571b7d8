namespace Valnevia.Space
{
    public static class StringSearchRegularHelper
    {
        public static string AsRegular(string regexpr) => regexpr;

        /// <summary>
        /// Wraps the term in "\b" for whole-word matching and appends "/iu" when case is ignored. For example,
        /// ("pump", false, true) gives "\bpump\b/iu"; with matchCase true and matchWholeWord false
        /// the term comes back unchanged. The term is not escaped, so any regex metacharacters in
        /// it keep their meaning.
        /// </summary>
        public static string SearchContains(
            string term,
            bool matchCase = false,
            bool matchWholeWord = false)
        {
            string regModifier = string.Empty;

            if (matchCase == false)
            {
                regModifier += "iu";
            }

            string rm = term;

            if (matchWholeWord)
            {
                rm = "\\b" + rm + "\\b"; //Этот метасимвол соответствует позиции между
                //символом \w (буквенно-цифровым символом) и любым символом, не являющимся словом, таким как \W, в том числе и "граница строки".
            }

            return rm + (regModifier.Length > 0 ? "/" + regModifier : string.Empty);
        }
    }
}
