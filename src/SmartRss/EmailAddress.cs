/*
 * Checks once, at construction, whether input text contains an e-mail address and picks its
 * display name: a leading name, else a trailing name, else the matched address.
 */
namespace SmartRss
{
    public class EmailAddress
    {
        bool _isValid = false;
        string name;
        /// <summary>
        /// Allows an optional name and whitespace before the address, and an optional, possibly
        /// parenthesised name after it; the address may keep its angle brackets.
        /// </summary>
        string pattern = @"((?<Name1>[\w\s]*)?\s+)?(?<Email>\<{0,1}[-\.\w^@]+@(?:[-\w]+\.)+[A-Za-z]{2,4}\>{0,1})(\s+\(?(?<Name2>[\w\s]*)\)?)?";

        public EmailAddress(string inputStr)
        {
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(pattern);
            // Null input throws here; without a match, IsValid stays false and DisplayName stays
            // null.
            if (rx.IsMatch(inputStr))
            {
                _isValid = true;
                System.Text.RegularExpressions.Match m = rx.Match(inputStr);
                if (m.Groups["Name1"].Value != "")
                {
                    this.DisplayName = m.Groups["Name1"].Value;
                }
                else if (m.Groups["Name2"].Value != "")
                {
                    this.DisplayName = m.Groups["Name2"].Value;
                }
                else
                {
                    this.DisplayName = m.Groups["Email"].Value;
                }
            }
        }

        #region Public Properties
        public bool IsValid
        {
            get { return _isValid; }
            set { this._isValid = value; }
        }

        public string DisplayName
        {
            get { return name; }
            set { this.name = value; }
        }
        #endregion
    }
}
