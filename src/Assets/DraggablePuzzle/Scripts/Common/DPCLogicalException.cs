/*
 * Exception the game throws when its own data breaks an expectation, such as an unknown genreId or
 * a missing master row.
 */
using System;

// ロジック上の例外
public class DPCLogicalException : System.Exception
{

    public DPCLogicalException() : base()
    {
    }
    public DPCLogicalException(string message) : base(message)
    {
    }
    public DPCLogicalException(string message, System.Exception inner) : base(message, inner)
    {
    }
}
