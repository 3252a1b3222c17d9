using System;

/// <summary>
/// Skit command factory.
/// </summary>
public static class SkitCommandFactory
{
	/// <summary>
	/// Creates the name of the command.
	/// ClassName can be obtained type over 
	/// </summary>
	/// <returns>The command.</returns>
	/// <param name="name">Name.</param>
	/// <param name="args">Arguments.</param>
	public static ISkitCommand CreateCommand( string name, params object[] args)
	{
		ISkitCommand cmd = null;
		try
		{
			// The name must be a type name resolvable by Type.GetType; a class name alone only
			// resolves for types in the calling or core assembly.
			Type type = Type.GetType(name);
			// The type needs a public parameterless constructor; otherwise the exception is logged
			// and null is returned.
			cmd = type != null ? (ISkitCommand)Activator.CreateInstance(type) : null;
			if(cmd != null)
			{
				cmd.SetData(args);
			}
		}
		catch(Exception ex)
		{
			// Exceptions thrown by SetData are also caught here, in which case null is
			// returned instead of the half-initialised command.
			AppDebug.LogWarning(ex.Message , "Develop");
			cmd = null;
		}
	
		return cmd;
	}

	/// <summary>
	/// Creates the command.
	/// </summary>
	/// <returns>The command.</returns>
	/// <param name="type">Type.</param>
	/// <param name="args">Arguments.</param>
	public static ISkitCommand CreateCommand( Type type, params object[] args)
	{
		if(type == null)
		{
			return null;
		}
		
		ISkitCommand cmd = null;
		try
		{
			// Types that do not implement ISkitCommand throw on the cast and give null.
			cmd = (ISkitCommand)Activator.CreateInstance(type);
			if(cmd != null)
			{
				cmd.SetData(args);
			}
		}
		catch(Exception ex)
		{
			AppDebug.LogWarning(ex.Message , "Develop");
		}
		
		return cmd;	
	}
}
