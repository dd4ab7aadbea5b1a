using System;
using System.CodeDom.Compiler;

using Bridge;

namespace Zenlanix.Exception;

/// <summary>
/// Derives from System.Exception by full name, because the enclosing namespace Zenlanix.Exception
/// would otherwise hide it.
/// </summary>
public class Connection : System.Exception
{
}
