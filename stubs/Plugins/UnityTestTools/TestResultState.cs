// Stands in for Unity Test Tools' UnityTest.TestResultState. Only the type is named (by ITestResult); no value is used.
namespace UnityTest
{
	public enum TestResultState { }
}
