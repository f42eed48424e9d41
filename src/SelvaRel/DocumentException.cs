using System;

namespace SelvaRel
{
    /// <summary>
    /// Raised with the name of the document that caused the failure. No message is passed to the
    /// base Exception.
    /// </summary>
    public class DocumentException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the class with the specified document name.
        /// </summary>
        /// <param name="doc_name">The document name.</param>
        public DocumentException(string doc_name)
        {
            m_DocumentName = doc_name;
        }

        /// <summary>
        /// Document name
        /// </summary>
        string m_DocumentName;

        public string DocumentName
        {
            get
            {
                return m_DocumentName;
            }
        }
    }
}
