/*
 * Extension methods that search a FolderTest tree. ContainsTest walks TestList recursively, going
 * into nested FolderTest children, to find a given test. IsInSetupFolder and IsInCleanupFolder
 * climb the Parent chain to see whether the test itself or any ancestor folder has the setup or
 * cleanup flag set. Each search stops at its first match and changes nothing in the tree.
 */
using System.Collections.Generic;
using System.Runtime.Remoting;
using RALNOZA.QsprTestObjects.Loops;
using RALNOZA.QsprTestObjects.TestConditions;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprShared;
using RALNOZA.QsprTestObjects.Utility;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprTestObjects.Tests.TestCase;


namespace RALNOZA.QsprTestObjects.Tests.Base
{
    // ##QTMCommandLinePrintExclude##
    /*!
     * Extensions Method of the FolderTest
     */
    public static class FolderTestExtensions
    {
        public static bool ContainsTest(this FolderTest folder, BaseTest test)
        {
            foreach (BaseTest baseTest in folder.TestList)
            {
                if (test == baseTest) return true;

                // A nested folder is searched completely before its later siblings, so the search
                // is depth-first.
                if (baseTest is FolderTest)
                {
                    bool istrue = ContainsTest(baseTest as FolderTest, test);

                    if (istrue == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// True when at least one of the given tests lies anywhere under folder; an empty list
        /// gives false.
        /// </summary>
        public static bool ContainsTest(this FolderTest folder, List<BaseTest> tests)
        {
            foreach (BaseTest test in tests)
            {
                if (folder.ContainsTest(test))
                {
                    return true;
                }
            }

            return false;
        }
        public static bool IsInSetupFolder(this BaseTest test)
        {
            // The test itself counts, so a folder flagged as setup is reported as being in a setup
            // folder.
            if (test is FolderTest && ((FolderTest)test).FolderProperties.IsSetupFolder)
                return true;

            // The recursion ends at the first node whose Parent is null.
            if (test.Parent != null && IsInSetupFolder(test.Parent))
                return true;

            return false;
        }

        public static bool IsInCleanupFolder(this BaseTest test)
        {
            if (test is FolderTest && ((FolderTest) test).FolderProperties.IsCleanupFolder)
                return true;

            if (test.Parent != null && IsInCleanupFolder(test.Parent))
                return true;

            return false;
        }
    }

}
