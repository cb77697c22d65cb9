using System;

namespace ozWBXML
{
    /// <summary>
    /// One error of a conversion: its kind (the OZ_ERROR_TYPE_ numbers) and its text.
    /// </summary>
    public class ozXMLError
    {
        public const int OZ_ERROR_TYPE_UNKNOWN = 0;
        public const int OZ_ERROR_TYPE_UNKNOWN_TAG = 1;
        public const int OZ_ERROR_TYPE_IO_EXCEPTION = 2;
        public const int OZ_ERROR_TYPE_ERROR_IN_SEMANTICS = 3;
        public const int OZ_ERROR_TYPE_NOT_OK_ELEMENT = 4;

        public int errorType;
        public string errorText;

        public ozXMLError(int type, string text)
        {
            errorType = type;
            errorText = text;
        }

        // With warnings the kind of the error is put in front of the text
        public string ToString(bool withWarnings)
        {
            if (withWarnings)
            {
                return "(" + errorType + ") " + errorText;
            }
            return errorText;
        }

        public override string ToString()
        {
            return ToString(false);
        }
    }
}
