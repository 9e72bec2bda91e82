/*
 * Holds one quote and its author and formats them for display. GetEntireFormattedQuote builds two
 * lines: the quoted text on the first and an indented attribution on the second. The properties
 * allow either part to be replaced after construction.
 */
using UnityEngine;
using System.Text;

namespace ValvoVia {
    public class MilitaryQuote
    {
        private string author;
        private string quote;

        /// <summary>
        /// The quote text comes first and the author second, which is the reverse of the field
        /// order.
        /// </summary>
        public MilitaryQuote(string passedQuote, string passedAuthor)
        {
            author = passedAuthor;
            quote = passedQuote;
        }

        public string Author
        {
            get
            {
                return author;
            }
            set
            {
                author = value;
            }
        }

        public string Quote
        {
            get
            {
                return quote;
            }
            set
            {
                quote = value;
            }
        }



        public string GetEntireFormattedQuote()
        {
            // Example: quote X and author Y give "\"X\"\n     -Y".
            return GetFormattedQuote() + "\n" + GetFormattedAuthor();
        }

        public string GetFormattedQuote()
        {
            StringBuilder quoteBuilder = new StringBuilder();
            quoteBuilder.Append("\"");
            quoteBuilder.Append(quote);
            quoteBuilder.Append("\"");
            return quoteBuilder.ToString();
        }

        public string GetFormattedAuthor()
        {
            StringBuilder authorBuilder = new StringBuilder();
            // Five spaces and a hyphen indent the author under the quote line.
            authorBuilder.Append("     -");
            authorBuilder.Append(author);
            return authorBuilder.ToString();
        }
    }
}
