/*
 * Declares the exception types for this namespace, each deriving directly from XPortException,
 * which derives from ApplicationException. A caller can catch XPortException to handle all of them
 * at once, or catch one subtype for a single failure. Every type only passes an optional message
 * to its base and carries no extra data.
 */
using System;

namespace IXRANEX.xPort
{
    public class XPortException : ApplicationException
    {
        /// <summary>
        /// The parameterless form leaves Message to the default text supplied by the base class.
        /// </summary>
        public XPortException() : base() { }
        /// <summary>
        /// The given text becomes the Message property through ApplicationException.
        /// </summary>
        public XPortException(string message) : base(message) { }
    }

    public class InvalidTableNameException : XPortException
    {
        public InvalidTableNameException() : base() { }
        public InvalidTableNameException(string message) : base(message) { }
    }

    public class InvalidColumnNameException : XPortException
    {
        public InvalidColumnNameException() : base() { }
        public InvalidColumnNameException(string message) : base(message) { }
    }

    public class InvalidDataSourceException : XPortException
    {
        public InvalidDataSourceException() : base() { }
        public InvalidDataSourceException(string message) : base(message) { }
    }

    public class InvalidFileFormatException : XPortException
    {
        public InvalidFileFormatException() : base() { }
        public InvalidFileFormatException(string message) : base(message) { }
    }

    /// <summary>
    /// These range types sit outside the System.ArgumentOutOfRangeException hierarchy, so a catch
    /// for that type will not catch them.
    /// </summary>
    public class TableOutOfRangeException : XPortException
    {
        public TableOutOfRangeException() : base() { }
        public TableOutOfRangeException(string message) : base(message) { }
    }

    public class ColumnOutOfRangeException : XPortException
    {
        public ColumnOutOfRangeException() : base() { }
        public ColumnOutOfRangeException(string message) : base(message) { }
    }

    public class RowOutOfRangeException : XPortException
    {
        public RowOutOfRangeException() : base() { }
        public RowOutOfRangeException(string message) : base(message) { }
    }

    public class InvalidColumnListException : XPortException
    {
        public InvalidColumnListException() : base() { }
        public InvalidColumnListException(string message) : base(message) { }
    }

    /// <summary>
    /// This type is not an IOException, so file-handling code that catches IOException will not
    /// catch it.
    /// </summary>
    public class FileAlreadyExistsException : XPortException
    {
        public FileAlreadyExistsException() : base() { }
        public FileAlreadyExistsException(string message) : base(message) { }
    }

    /// <summary>
    /// Despite the name, this type does not derive from System.ArgumentNullException, so a catch
    /// for that type will not catch it.
    /// </summary>
    public class xPortArgumentNullException : XPortException
    {
        public xPortArgumentNullException() : base() { }
        public xPortArgumentNullException(string message) : base(message) { }
    }

    public class NotSupportedFileFormatException : XPortException
    {
        public NotSupportedFileFormatException() : base() { }
        public NotSupportedFileFormatException(string message) : base(message) { }
    }
}
