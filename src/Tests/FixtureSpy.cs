/*
 * Hooks called with the fixture's type before and after a test fixture.
 */
using System;

namespace LanviVex.Tests
{
	public interface FixtureSpy
	{
		void BeforeFixture(Type fixture);
		void AfterFixture(Type fixture);
	}
}
