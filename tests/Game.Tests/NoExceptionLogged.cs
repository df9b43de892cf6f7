using System;
using System.IO;
using System.Reflection;
using Xunit;
using Xunit.Sdk;

// The game's objects are statics of one engine: the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A test fails when its run logged an exception: the engine stand-in logs one and goes on, as
/// the engine does, so a step that threw half-way could otherwise still pass its checks.</summary>
public class NoExceptionLoggedAttribute : BeforeAfterTestAttribute
{
	TextWriter error;
	StringWriter log;

	public override void Before(MethodInfo test)
	{
		error = System.Console.Error;
		log = new StringWriter();
		System.Console.SetError(log);
	}

	public override void After(MethodInfo test)
	{
		System.Console.SetError(error);
		string text = log.ToString();
		int at = text.IndexOf("[Exception]");
		if (at >= 0)
			throw new XunitException("The run logged an exception: " + text.Substring(at, Math.Min(1500, text.Length - at)));
	}
}
