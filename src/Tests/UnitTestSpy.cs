/*
 * Hooks called with the test method before and after each test.
 */
using System.Reflection;

namespace LanviVex.Tests
{
	public interface UnitTestSpy
	{
		void BeforeTest(MethodInfo meth);
		void AfterTest(MethodInfo meth);
	}
}
