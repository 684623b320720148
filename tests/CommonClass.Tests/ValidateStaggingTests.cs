/*
 * Checks ClsValidateStagging: the mandatory check that writes an HTML error file, and
 * FnValidateStagging, which returns the error rows for a form's rule set. Both read the
 * XmlDataBase files under the test output folder. Single rule-set methods are also run on small
 * XML documents through CountErrors, which counts the errors they add. Expected rows are built
 * with Row, so their layout must match the rows the class writes, with XML-escaped text.
 */
using System;
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace CommonClass.Tests
{
    /// <summary>
    /// The staging checks, on XmlDataBase/ValidationConfiguration.xml and one Staging.xml per form,
    /// and on small documents built here for the branches of a rule set.
    /// </summary>
    public class ValidateStaggingTests
    {
        /// <summary>
        /// This builds one error row as number, sheet or form name, then description, in the same
        /// cell order as the error table.
        /// </summary>
        private static string Row(int IntNo, string StrSheet, string StrText)
        {
            return "<tr><td>" + IntNo + "</td><td>" + StrSheet + "</td><td>" + StrText + "</td></tr>";
        }

        private static string NewFolder()
        {
            // A fresh folder per call keeps each test's Errors.html apart and lets the no-file
            // test check for an empty folder.
            string StrDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(StrDir);
            return StrDir;
        }

        [Fact]
        public void Mandatory_WritesTheErrorTableWhenARuleFails()
        {
            string StrDir = NewFolder();
            // Form 1003 has one failing mandatory rule. The call returns that count and writes the
            // file: style block, header rows, then the single row with its ampersand escaped and a
            // trailing space.
            Assert.Equal(1, new ClsValidateStagging().FnValidateMandatoryStagging(1003, "Errors.html", StrDir, "2026-12-01", ""));

            string StrHtml = File.ReadAllText(Path.Combine(StrDir, "Errors.html"));
            Assert.StartsWith("<style type='text/css'>", StrHtml);
            Assert.Contains("<th colspan='3'>Validation Error(s)</th></tr><tr><th>Error No.</th><th>Sheet Name/Form</th><th>Error Description.</th></tr>", StrHtml);
            Assert.EndsWith(Row(1, "Loans", "Rate is blank For Account A&amp;1 ") + "</table>", StrHtml);
        }

        [Fact]
        public void Mandatory_ReturnsZeroAndWritesNoFileWhenNoneFails()
        {
            string StrDir = NewFolder();
            // Form 1006 breaks no rule, so the result is 0 and no file is created at all.
            Assert.Equal(0, new ClsValidateStagging().FnValidateMandatoryStagging(1006, "Errors.html", StrDir, "2026-12-01", ""));
            Assert.Empty(Directory.GetFiles(StrDir));
        }

        [Fact]
        public void Mandatory_ASecondCallWritesOnlyItsOwnTable()
        {
            ClsValidateStagging ObjValidate = new ClsValidateStagging();
            string StrFirst = NewFolder(), StrSecond = NewFolder();
            ObjValidate.FnValidateMandatoryStagging(1003, "Errors.html", StrFirst, "2026-12-01", "");
            ObjValidate.FnValidateMandatoryStagging(1003, "Errors.html", StrSecond, "2026-12-01", "");

            // Two calls on one instance give identical files, so errors from the first call are
            // not carried into the second.
            Assert.Equal(File.ReadAllText(Path.Combine(StrFirst, "Errors.html")), File.ReadAllText(Path.Combine(StrSecond, "Errors.html")));
        }

        [Theory]
        [InlineData(1001, "FIM200", new[] { "Currency needed:-Amount|Name:-A" })]
        [InlineData(1002, "FIM100", new[] { "Blank:-Code|Name:-N&amp;1", "No contact:-Phone|Mail|Fax|Name:-N&amp;1", "One contact only:-Phone|Mail|Fax|Name:-N&lt;2", "Owner needed|Name:-N&lt;2" })]
        [InlineData(1004, "FIM400", new[] { "Expiry needed:-Limit|Facility:-F1" })]
        [InlineData(1005, "FIM500", new[] { "Currency needed:-Amount|Name:-P1", "Balance not allowed:-Status|Name:-P2", "Balance needed:-Status|Name:-P1" })]
        [InlineData(1009, "FIM500", new[] { "Currency needed:-Amount|Name:-Q1" })]
        [InlineData(1007, "FM300", new[] { "Total below part|Country :-IN", "Not above zero|Country :-FR", "Grew too much|Country :-US" })]
        [InlineData(1008, "SUP200", new[] { "Fund count differs" })]
        [InlineData(1010, "CAR100", new[] { "C2 must follow C1", "No instrument value", "Features|Non-compliant transitioned features ='True' No Value in subsequent table|instrument No.:-I&lt;2", "Group Instrument No:-I&lt;2", "Feature:Blank|SR_NO:2" })]
        public void ValidateStagging_RunsTheFormsRuleSet(int IntFormId, string StrSheet, string[] StrErrors)
        {
            string StrExpected = "";
            for (int i = 0; i < StrErrors.Length; i++)
            {
                StrExpected += Row(i + 1, StrSheet, StrErrors[i]);
            }
            // FnValidateStagging returns only the error rows, numbered from 1 in rule order,
            // without the style or header of the mandatory file.
            Assert.Equal(StrExpected, new ClsValidateStagging().FnValidateStagging(IntFormId, "Errors.html", NewFolder()));
        }

        [Fact]
        public void ValidateStagging_FormWithNoRuleSetReturnsEmpty()
        {
            // Form 1003 has a staging file but no rule set for this check, so the result is the
            // empty string.
            Assert.Equal("", new ClsValidateStagging().FnValidateStagging(1003, "Errors.html", NewFolder()));
        }

        [Fact]
        public void ValidateStagging_MissingStagingFileThrows()
        {
            // Form 1099 has no Staging.xml, and the expected IOException covers both a missing
            // file and a missing folder.
            Assert.ThrowsAny<IOException>(() => new ClsValidateStagging().FnValidateStagging(1099, "Errors.html", NewFolder()));
        }

        [Fact]
        public void SUP100_CountsItsErrorsInIErrCount()
        {
            XDocument ObjConfig = XDocument.Load("XmlDataBase/ValidationConfiguration.xml");
            XDocument ObjStaging = XDocument.Load("XmlDataBase/1008/Staging.xml");
            XDocument ObjErrors = new XDocument();
            int IntErrCount = 4;

            // The count is passed by ref and added to rather than reset, so starting at 4 and
            // ending at 5 means the SUP100 rules found one error.
            new ClsValidateStagging().FnValidateFormSUP100(ref ObjStaging, ref ObjConfig, ref ObjErrors, ref IntErrCount, "", 1008);
            Assert.Equal(5, IntErrCount);
        }

        /// <summary>
        /// This matches the signature every FnValidateForm method shares, so CountErrors can take
        /// any of them as a method group.
        /// </summary>
        private delegate void RuleSet(ref XDocument ObjStaging, ref XDocument ObjConfig, ref XDocument ObjErrors, ref int IntErrCount, string StrErrorFile, int IntFormId);

        /// <summary>
        /// Runs one rule set of a fresh instance on config and staging rows of form 1, and gives
        /// the number of errors it found.
        /// </summary>
        private static int CountErrors(Func<ClsValidateStagging, RuleSet> ObjPick, string StrConfigRows, string StrStagingRows)
        {
            XDocument ObjConfig = XDocument.Parse("<Document>" + StrConfigRows + "</Document>");
            XDocument ObjStaging = XDocument.Parse("<Document>" + StrStagingRows + "</Document>");
            XDocument ObjErrors = new XDocument();
            int IntErrCount = 0;
            // Form id 1 matches the FormId='1' of the rule rows, and the empty error file name is
            // passed through unchanged.
            ObjPick(new ClsValidateStagging())(ref ObjStaging, ref ObjConfig, ref ObjErrors, ref IntErrCount, "", 1);
            return IntErrCount;
        }

        [Fact]
        public void BlankValues_CountAsZeroInFM300AndSUP200()
        {
            const string StrFM300Rule = "<Row FormId='1' ValType='{0}' PreLnkBaseId='7' CodeStartsFirst='{1}' CodeStartsSecond='20' PrimaryField='Country' CompareValue='' SheetTableName='FM300' ErrorMssg='e' />";
            // Two FM300 rules run over five staging rows, several of them with blank values.
            // Blanks are read as zero rather than failing to parse, and exactly one error is
            // expected.
            Assert.Equal(1, CountErrors(v => v.FnValidateFormFM300, string.Format(StrFM300Rule, 1, "10") + string.Format(StrFM300Rule, 2, "30"),
                "<Row PreLnkBaseId='7' Code='1001' Value='' Country='IN' /><Row PreLnkBaseId='7' Code='2001' Value='5' Country='IN' />"
                + "<Row PreLnkBaseId='7' Code='1002' Value='3' Country='US' /><Row PreLnkBaseId='7' Code='2002' Value='' Country='US' />"
                + "<Row PreLnkBaseId='7' Code='3001' Value='' Country='FR' />"));

            const string StrSUP200Rule = "<Row FormId='1' ValType='{0}' CountPId='81' SummationPId='80' CountCode='Type' CountValue='Bank' SummationFieldCode='{1}' SheetTableName='SUP200' ErrorMssg='e' />";
            // S1 and S2 sum to 2 + 0 = 2 against two Bank rows, and S3, a single space, reads as
            // 0. One error is expected across the two rules.
            Assert.Equal(1, CountErrors(v => v.FnValidateFormSUP200, string.Format(StrSUP200Rule, 1, "S1|S2") + string.Format(StrSUP200Rule, 2, "S3"),
                "<Row PreLnkBaseId='80' Code='S1' Value='2' /><Row PreLnkBaseId='80' Code='S2' Value='' /><Row PreLnkBaseId='80' Code='S3' Value=' ' />"
                + "<Row PreLnkBaseId='81' Type='Bank' /><Row PreLnkBaseId='81' Type='Bank' />"));
        }

        [Fact]
        public void CompareValueLists_OfFIM500_MatchTheTrimmedFieldExactly()
        {
            const string StrRule = "<Row FormId='1' ValType='{0}' PreLnkBaseId='5' Field='Status' CompareValue='{1}' DepField='Balance' SheetTableName='FIM500' PEField='Name' ErrorMssg='e' />";
            // 'closed' differs in case, so it does not match 'Closed', while ' Void ' matches
            // 'Void' once trimmed. Two errors are expected over the four rows.
            Assert.Equal(2, CountErrors(v => v.FnValidateFormFIM500, string.Format(StrRule, 2, "Closed|Void") + string.Format(StrRule, 3, ""),
                "<Row PreLnkBaseId='5' Name='R1' Status='closed' Balance='1' /><Row PreLnkBaseId='5' Name='R2' Status=' Void ' Balance='1' />"
                + "<Row PreLnkBaseId='5' Name='R3' Status='' Balance='' /><Row PreLnkBaseId='5' Name='R4' Status='Open' Balance='' />"));
        }

        [Fact]
        public void TrueFalseFlags_OfCAR100_AreMatchedInLowerCaseOnly()
        {
            const string StrGroup = "<Group INSTRUMENT='{0}'><Row PreLnkBaseId='11' Code='1037' Value='{1}' /><Row PreLnkBaseId='12' SR_NO='1' />"
                + "<Row PreLnkBaseId='11' Code='1040' Value='{1}' /><Row PreLnkBaseId='11' Code='1041' Value='{2}' /></Group>";
            // Group X holds 'True' in capitals, Y 'false' and Z 'true'. Since only lower-case text
            // counts as a match, three errors are expected across the two rules.
            Assert.Equal(3, CountErrors(v => v.FnValidateFormCAR100,
                "<Row FormId='1' ValType='3' SheetTableName='CAR100' ErrorMssg='e' />"
                + "<Row FormId='1' ValType='4' PreLnkBaseId='11' CodeToMatch='1040' valueToMatch='true' CodeGroup='1041' SheetTableName='CAR100' ErrorMssg='e' />",
                string.Format(StrGroup, "X", "True", "5") + string.Format(StrGroup, "Y", "false", "") + string.Format(StrGroup, "Z", "true", "5")));
        }
    }
}
