/*
 * Plain data classes for an open-issues query on test cases. One carries a TcByVerRids list,
 * product, test bed host, core version and a look-back in days. The response wraps a success flag,
 * status code, message and Data, which maps each test case ID to its issue strings.
 */
using System.Collections.Generic;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
    public class TestCaseOpenIssuesQueryModel
    {
        public List<long> TcByVerRids { get; set; }

        public string SoftwareProduct { get; set; }

        public string TestBedHostname { get; set; }
        public string CstCoreVersion { get; set; }

        public int FromDaysAgo { get; set; }

        public TestCaseOpenIssuesQueryModel(){ }
    }
    public class IssueResponse
    {
        public bool IsSuccess { get; set; }

        public int StatusCode { get; set; }

        public TestCaseIssueInfoViewModel Data { get; set; }
        public string Message { get; set; }
    }
    public class TestCaseIssueInfoViewModel
    {
        public Dictionary<long, List<string>> TestCaseIdAndIssues { get; set; }

        public string SoftwareProduct { get; set; }

        public string TestBedHostname { get; set; }

        public string CstCoreVersion { get; set; }

        public TestCaseIssueInfoViewModel() { }
    }
}
