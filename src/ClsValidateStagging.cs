/*
 * Validates staged form data held in XML against rules from a shared validation configuration
 * file, and reports each failure as an HTML table row. Both public entry points build paths from
 * application settings, load ValidationConfiguration.xml and the form's Staging.xml, clear the
 * shared StrTableRow buffer, and then run one rule method. That method filters the configuration
 * Row elements by FormId and acts on each one according to its ValType. Every failure appends a
 * numbered row to StrTableRow, with iErrCount passed by reference so that numbering runs from 1
 * within one call. FnValidateMandatoryStagging writes the rows into a styled HTML file, while
 * FnValidateStagging returns the bare rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.IO;
using System.Net;
using System.Data;
using Oracle.DataAccess.Client;
using System.Xml.Linq;

namespace CommonClass
{
    /// <summary>
    /// Keeps its state in StrTableRow, so one instance collects the rows of one validation run at a
    /// time. The rule methods read the two XDocuments passed in and write only StrTableRow and
    /// iErrCount.
    /// </summary>
    public class ClsValidateStagging
    {
        /// <summary>
        /// CSS block placed before the error table when FnValidateMandatoryStagging writes its
        /// file. It styles the table borders, cell padding and header colours.
        /// </summary>
        string StrTable = "<style type='text/css'>table {border: solid 2px #e8eef4;border-collapse: collapse;}table td {text-align: left;padding: 5px;   border: solid 1px #e8eef4;}table th{padding: 6px 5px;text-align: center;background-color: rgb(203, 221, 243) ; border: solid 1px #e8eef4; color: rgb(4, 64, 140);}</style>";
        /// <summary>
        /// Accumulated HTML &lt;tr&gt; rows, one per failure. Each row has three cells: the running
        /// error number, the sheet or table name from the configuration, and the error text. Both
        /// entry points reset it to empty before validating.
        /// </summary>
        string StrTableRow = "";
        /// <summary>
        /// Runs only the blank-field rule in FnMandatoryValidate and returns 1 when any failure was
        /// found, otherwise 0. On failure it also writes the full HTML report to ErrorFilePath and
        /// ErrorFileName, joined by a backslash. When there are no failures, no file is written and
        /// any file already at that path is left as it is.
        /// </summary>
        public int FnValidateMandatoryStagging(int FormId, string ErrorFileName, string ErrorFilePath, string ReportingDate,string strStagingFile)
        {
            // Incremented by the rule method through ref, and also used as the error number in
            // each row.
            int iErrCount = 0;
            string ErrorFile = ErrorFilePath + ErrorFileName;
            int iErrorFlag = 0;
            XDocument xmlRecordError = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XElement("Document"));
            // The buffer lives on the instance, so without this reset a second call would start
            // with the previous run's rows while the error numbering restarted at 1.
            StrTableRow = "";
            // The configuration path is RepositoryPath + XmlDataBasePath +
            // "\ValidationConfiguration.xml". XDocument.Load throws if the file is missing or is
            // not well-formed XML, and that exception reaches the caller.
            XDocument ObjXDocValConfig = XDocument.Load(ConfigurationSettings.AppSettings["RepositoryPath"] + ConfigurationSettings.AppSettings["XmlDataBasePath"] + "\\ValidationConfiguration.xml");
            // The form id is appended directly after XmlDataBasePath as a folder name. For
            // example, FormId 1002 gives RepositoryPath + XmlDataBasePath + "1002\Staging.xml".
            XDocument ObjXDocStagging = XDocument.Load(ConfigurationSettings.AppSettings["RepositoryPath"] + ConfigurationSettings.AppSettings["XmlDataBasePath"] + FormId + "\\" + "Staging.xml");
            FnMandatoryValidate(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iErrCount, ErrorFile, FormId);
            if (iErrCount > 0)
            {
                iErrorFlag = 1;
                
                // Wraps the rows in a table whose header has a spanning title row and three column
                // headings, matching the three cells each rule writes. The style block goes first
                // so the table is styled when the file is opened as HTML.
                string StrLocTable = StrTable +"<table class='table table-bordered tabled-hover' cellspacing='0' id='tblData'><thead><tr><th colspan='3'>Validation Error(s)</th></tr><tr><th>Error No.</th><th>Sheet Name/Form</th><th>Error Description.</th></tr>"+ StrTableRow + "</table>";
                // File.Create creates or overwrites the report, so an existing file of the same
                // name is replaced. The nested using blocks flush and close the writer and the
                // stream even if Write throws.
                using (FileStream oFs = File.Create(ErrorFilePath + "\\" + ErrorFileName))
                {
                    using (StreamWriter oSw = new StreamWriter(oFs))
                    {
                        oSw.Write(StrLocTable);
                    }
                }
                return iErrorFlag;
            }
            else
                return iErrorFlag;
        }
        /// <summary>
        /// Runs the full rule set for one form, chosen by FormId, and returns the concatenated
        /// &lt;tr&gt; rows without the table wrapper or the style block. An empty string means
        /// either that nothing failed or that the FormId has no branch in the chain below.
        /// </summary>
        public string FnValidateStagging(int FormId, string ErrorFileName, string ErrorFilePath)
        {
            int iErrCount = 0;
            string ErrorFile = ErrorFilePath + ErrorFileName;
            XDocument xmlRecordError = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XElement("Document"));
            StrTableRow = "";
            XDocument ObjXDocValConfig = XDocument.Load(ConfigurationSettings.AppSettings["RepositoryPath"] + ConfigurationSettings.AppSettings["XmlDataBasePath"] + "\\ValidationConfiguration.xml");
            XDocument ObjXDocStagging = XDocument.Load(ConfigurationSettings.AppSettings["RepositoryPath"] + ConfigurationSettings.AppSettings["XmlDataBasePath"] + FormId + "\\" + "Staging.xml");
            // Only one rule method runs per call, because the first matching branch wins. FormIds
            // outside this chain skip validation entirely.
            if (FormId == 1007)
            {
                FnValidateFormFM300(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iErrCount, ErrorFile, FormId);
            }
            else if (FormId == 1008)//supervisory data config change area
            {
                FnValidateFormSUP200(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iErrCount, ErrorFile, FormId);
            }
            else if (FormId == 1002)// fim100 config change area
            {
                FnValidateFormFIM100(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iErrCount, ErrorFile, FormId);
            }
            else if (FormId == 1005 || FormId == 1009)
            {
                // 1005 and 1009 share one rule method, and the FormId passed in decides which
                // configuration rows apply.
                FnValidateFormFIM500(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iErrCount, ErrorFile, FormId);
            }
            else if (FormId == 1004)
            {
                FnValidateFormFIM400(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iErrCount, ErrorFile, FormId);
            }
            else if (FormId == 1001)
            {
                FnValidateFormFIM200(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iErrCount, ErrorFile, FormId);
            }
            else if (FormId == 1008)
            {
                FnValidateFormSUP200(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iErrCount, ErrorFile, FormId);
            }
            else if (FormId == 1010)
            {
                FnValidateFormCAR100(ref ObjXDocStagging, ref ObjXDocValConfig, ref xmlRecordError, ref iErrCount, ErrorFile, FormId);
            }
            // Both outcomes return the same buffer, so callers detect failure by a non-empty
            // string rather than by a count.
            if (iErrCount > 0)
            {
                return StrTableRow;
            }
            else
                return StrTableRow;
        }
        /// <summary>
        /// Blank-field rule. For each configuration Row with ValType "1" and this FormId, it finds
        /// staged rows under PreLnkBaseId "3" whose Field attribute is blank. The "3" is fixed here
        /// and not taken from the configuration. A blank row is reported only when it also shows
        /// values in its dependent attributes.
        /// </summary>
        public void FnMandatoryValidate(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string val = "";
            string SheetTableName = "";
            string Field = "";
            string PEField = "";
            string ErrMsg = "";
            string DepFieldVal = "";
            string[] arrDepFieldVal;
            string PreLnkBaseId = "";
            // Every configuration Row needs a ValType attribute, and those with ValType "1" also
            // need FormId, because .Value on a missing attribute throws NullReferenceException.
            // The && tests ValType first, so FormId is read only for ValType "1" rows.
            IEnumerable<XElement> readConfig = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("ValType").Value == "1" && q.Attribute("FormId").Value == FormId.ToString() select q;
            foreach (XElement xeConfig in readConfig)
            {
                SheetTableName = xeConfig.Attribute("SheetTableName").Value;
                ErrMsg = xeConfig.Attribute("ErrorMssg").Value;
                val = xeConfig.Attribute("ValType").Value;
                PreLnkBaseId = xeConfig.Attribute("PreLnkBaseId").Value;
                Field = xeConfig.Attribute("Field").Value;
                PEField = xeConfig.Attribute("PEField").Value;
                DepFieldVal = xeConfig.Attribute("DepFieldVal").Value;
                // DepFieldVal is a pipe-separated list of attribute names. The test below reads
                // indices 0 to 3, so it needs at least four entries, or an
                // IndexOutOfRangeException is thrown once a blank row is found. For example,
                // "A|B|C|D" gives three attributes compared with "0" and a fourth compared with
                // "MISC".
                arrDepFieldVal= DepFieldVal.Split('|');
                if (val == "1")
                {

                    // Every staged Row needs PreLnkBaseId, and those under "3" also need the Field
                    // attribute. Trim makes a value of only spaces count as blank.
                    IEnumerable<XElement> xValidData = from q in ObjXDocStagging.Descendants("Row") where q.Attribute("PreLnkBaseId").Value == "3" && q.Attribute(Field).Value.Trim() == "" select q;
                    if (xValidData.Count() > 0)
                    {

                        foreach (XElement xE in xValidData)
                        {
                            // A blank row is reported when any of the first three dependent
                            // attributes is not exactly "0" and the fourth is not "MISC". Example
                            // with "A|B|C|D": A="0", B="5", C="0", D="X" reports an error, while
                            // A=B=C="0" or D="MISC" does not. The comparison is by text, so "0.00"
                            // or "" count as non-zero.
                            if (xE.Attribute(arrDepFieldVal[0]).Value != "0" || xE.Attribute(arrDepFieldVal[1]).Value != "0" || xE.Attribute(arrDepFieldVal[2]).Value != "0")
                            {
                                if (xE.Attribute(arrDepFieldVal[3]).Value != "MISC")
                                {
                                    iErrCount = iErrCount + 1;
                                    // The message is Field, a space, ErrMsg, then "For " with no
                                    // space before it, then PEField and the HTML-encoded PEField
                                    // value of the staged row. ErrMsg therefore runs straight into
                                    // "For".
                                    StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + Field + " " + ErrMsg + "For " + PEField + " " + WebUtility.HtmlEncode(xE.Attribute(PEField).Value)+" </td></tr>";
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Called for FormId 1007. ValType 1 compares paired rows, ValType 2 rejects values that
        /// are not positive, and ValType 3 rejects growth above a ratio. Pairs are formed inside
        /// one PreLnkBaseId, from a row whose Code starts with CodeStartsFirst and a row whose Code
        /// starts with CodeStartsSecond. PrimaryField names the attribute shown after the "Country
        /// :-" label in each message.
        /// </summary>
        public void FnValidateFormFM300(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string SheetTableName = "";
            string ErrMsg = "";
            string val = "";
            string CodeStartsFirst = "";
            string CodeStartsSecond = "";
            string PrimaryField = "";
            string CompareValue = "";
            string PreLnkBaseId = "";
            // Each configuration row for this form needs all eight attributes read below, because
            // they are read before ValType is checked.
            IEnumerable<XElement> readConfig = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("FormId").Value == FormId.ToString() select q;
            foreach (XElement xeConfig in readConfig)
            {
                SheetTableName = xeConfig.Attribute("SheetTableName").Value;
                ErrMsg = xeConfig.Attribute("ErrorMssg").Value;
                val = xeConfig.Attribute("ValType").Value;
                CodeStartsFirst = xeConfig.Attribute("CodeStartsFirst").Value;
                CodeStartsSecond = xeConfig.Attribute("CodeStartsSecond").Value;
                PrimaryField = xeConfig.Attribute("PrimaryField").Value;
                PreLnkBaseId = xeConfig.Attribute("PreLnkBaseId").Value;
                CompareValue = xeConfig.Attribute("CompareValue").Value;
                if (val == "1")//these work for contribution checking
                {
                    #region Contribution Check
                    // Selects rows whose Code starts with CodeStartsFirst. StartsWith here is
                    // culture-sensitive and case-sensitive, and an empty prefix matches every
                    // code.
                    var ResultFirst = from q in ObjXDocStagging.Descendants("Row") where (q.Attribute("Code").Value.StartsWith(CodeStartsFirst)) && q.Attribute("PreLnkBaseId").Value==PreLnkBaseId select q;
                    // Each first-prefix row is joined to every second-prefix row whose Code has
                    // the same characters at positions 2 and 3 (Substring(2, 2)). Codes shorter
                    // than four characters therefore throw ArgumentOutOfRangeException. A pair is
                    // reported when the second value is non-empty and less than the first, with a
                    // blank first value read as 0. Example: Codes "AB10"=100 and "CD10"=80 give 80
                    // < 100, which is one error. A blank second value is skipped.
                    var ResultSecond = from q in ObjXDocStagging.Descendants("Row") where ((q.Attribute("Code").Value.StartsWith(CodeStartsSecond)) && (q.Attribute("PreLnkBaseId").Value == PreLnkBaseId) )select q;
                    //subquery:starts
                    var ResultCombined = (from X in ResultFirst join Y in ResultSecond on X.Attribute("Code").Value.Substring(2,2) equals Y.Attribute("Code").Value.Substring(2, 2) select new { X, Y }).Where(q=>q.Y.Attribute("Value").Value!="" && Convert.ToDecimal(q.Y.Attribute("Value").Value == "" ? "0" : q.Y.Attribute("Value").Value)< Convert.ToDecimal(q.X.Attribute("Value").Value == "" ? "0" : q.X.Attribute("Value").Value)).Select(q => new { PrimaryField = WebUtility.HtmlEncode(q.X.Attribute(PrimaryField).Value) });
                    //subquery:ends
                    if (ResultCombined.Count() > 0)
                    {
                        // Enumerating re-runs the deferred join, and each matching pair gives one
                        // numbered row naming the encoded PrimaryField of the first-prefix row.
                        foreach (var Y in ResultCombined)
                        {
                            iErrCount = iErrCount + 1;
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrMsg + "|Country :-" + Y.PrimaryField + "</td></tr>";
                        }
                    }
                    #endregion
                }
                else if (val == "2")//these work for zero check
                {
                    #region Zero Check
                    var ResultFirst = from q in ObjXDocStagging.Descendants("Row") where q.Attribute("PreLnkBaseId").Value == PreLnkBaseId select q;
                    // Zero check: among rows under the configured PreLnkBaseId, those whose Code
                    // starts with CodeStartsFirst and whose Value is 0 or negative are reported,
                    // with a blank Value read as 0. For example, Values "", "0", "-3" and "12"
                    // give three errors. Non-numeric text makes Convert.ToDecimal throw
                    // FormatException. ToArray runs the query once for both Count and the loop.
                    var ResultSecond = (from x in ResultFirst where x.Attribute("Code").Value.StartsWith(CodeStartsFirst) && Convert.ToDecimal(x.Attribute("Value").Value == "" ? "0" : x.Attribute("Value").Value) <= 0 select x).Select(x=>new { PrimaryField = WebUtility.HtmlEncode(x.Attribute(PrimaryField).Value),Value=x.Attribute("Value").Value}).ToArray();
                    if (ResultSecond.Count() > 0)
                    {
                        foreach (var Y in ResultSecond)
                        {
                            iErrCount = iErrCount + 1;
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrMsg + "|Country :-" + Y.PrimaryField + "</td></tr>";
                        }
                    }
                    #endregion
                }
                else if (val == "3")//these work for difference check
                {
                    #region Increment Percentage Check
                    var ResultFirst = from q in ObjXDocStagging.Descendants("Row") where (q.Attribute("Code").Value.StartsWith(CodeStartsFirst) && q.Attribute("PreLnkBaseId").Value==PreLnkBaseId) select q;
                    // Pairs rows as in the contribution check and reports a pair when (second -
                    // first) / first is greater than CompareValue. Pairs whose first value is 0 or
                    // blank are skipped, and because && tests that first, no division by zero
                    // occurs. Example: first 100, second 130, CompareValue "0.2" gives 30 / 100 =
                    // 0.3 > 0.2, which is one error. A second value of 110 gives 0.1 and no error,
                    // and a blank second value counts as 0.
                    var ResultSecond = from q in ObjXDocStagging.Descendants("Row") where ((q.Attribute("Code").Value.StartsWith(CodeStartsSecond)) && (q.Attribute("PreLnkBaseId").Value == PreLnkBaseId)) select q;
                    //subquery:starts
                    var ResultCombined = (from X in ResultFirst join Y in ResultSecond on X.Attribute("Code").Value.Substring(2, 2) equals Y.Attribute("Code").Value.Substring(2, 2) select new { X, Y }).Where(q=> Convert.ToDecimal(q.X.Attribute("Value").Value == "" ? "0" : q.X.Attribute("Value").Value)!=0 && ((Convert.ToDecimal(q.Y.Attribute("Value").Value == "" ? "0" : q.Y.Attribute("Value").Value) - Convert.ToDecimal(q.X.Attribute("Value").Value == "" ? "0" : q.X.Attribute("Value").Value)) / Convert.ToDecimal(q.X.Attribute("Value").Value == "" ? "0" : q.X.Attribute("Value").Value)) > Convert.ToDecimal(CompareValue)).Select(q => new { PrimaryField = WebUtility.HtmlEncode(q.X.Attribute(PrimaryField).Value) });
                    //subquery:ends
                    if (ResultCombined.Count() > 0)
                    {
                        foreach (var Y in ResultCombined)
                        {
                            iErrCount = iErrCount + 1;
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrMsg + "|Country :-" + Y.PrimaryField + "</td></tr>";

                        }
                    }
                    #endregion

                }
            }
        }

        /// <summary>
        /// Called for FormId 1002. ValType 1 requires Field to be filled. ValType 2 requires at
        /// least one of three pipe-separated fields. ValType 3 allows at most one of those three.
        /// ValType 4 requires ManField whenever Field is filled. Each rule scans staged rows under
        /// the configured PreLnkBaseId and reports every offending row by its HTML-encoded PEField
        /// value. The ValType tests are separate ifs, but a configuration row has one ValType, so
        /// at most one block runs per row.
        /// </summary>
        public void FnValidateFormFIM100(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string PreLnkBaseId = "";
            string val = "";
            string Field = "";
            string SheetTableName = "";
            string PEField = "";
            string ErrMsg = "";
            IEnumerable<XElement> readConfig = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("FormId").Value == FormId.ToString() select q;
            // Deferred query over all staged Row elements, evaluated again by each rule that uses
            // it.
            IEnumerable<XElement> readStagFile = ObjXDocStagging.Descendants("Row");
            foreach (XElement xeConfig in readConfig)
            {
                PreLnkBaseId = xeConfig.Attribute("PreLnkBaseId").Value;
                val = xeConfig.Attribute("ValType").Value;
                Field = xeConfig.Attribute("Field").Value;
                SheetTableName = xeConfig.Attribute("SheetTableName").Value;
                PEField = xeConfig.Attribute("PEField").Value;
                ErrMsg = xeConfig.Attribute("ErrorMssg").Value;
                if (val == "1")//these work for mandatory checking
                {
                    #region Mandatory Check on FIM100
                    // Every staged row under PreLnkBaseId must have a non-blank Field. For
                    // example, with Field="Name", a row whose Name is "  " is reported.
                    var ResultBaseRows = from q in readStagFile where q.Attribute("PreLnkBaseId").Value == PreLnkBaseId select q;
                    var ResultErrorRows = from x in ResultBaseRows where x.Attribute(Field).Value.Trim() == "" select x;
                    // ToArray runs the query once, so Count and the loop below see the same rows.
                    var ResultErrorPE = (from y in ResultErrorRows select new { PE = WebUtility.HtmlEncode(y.Attribute(PEField).Value) }).ToArray();
                    if (ResultErrorPE.Count() > 0)
                    {
                        foreach (var X in ResultErrorPE)
                        {
                            iErrCount = iErrCount + 1;
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrMsg + ":-" + Field + "|" + PEField + ":-" + X.PE + "</td></tr>";
                        }
                    }
                    #endregion
                }
                if (val == "2")//these work for Conditional mandatory
                {
                    #region Conditional Check
                    // Field holds three attribute names separated by '|', for example "A|B|C".
                    // Fewer than three names throws IndexOutOfRangeException once a row under
                    // PreLnkBaseId is tested. A row is reported only when all three attributes are
                    // blank.
                    string[] Split = Field.Split('|');
                    var ResultBaseRows = from q in ObjXDocStagging.Descendants("Row") where q.Attribute("PreLnkBaseId").Value == PreLnkBaseId select q;
                    var ResultErrorRows = from x in ResultBaseRows where x.Attribute(Split[0]).Value.Trim() == "" && x.Attribute(Split[1]).Value.Trim() == "" && x.Attribute(Split[2]).Value.Trim() == "" select x;

                    // The PE value is HTML-encoded when the row is written rather than here, which
                    // gives the same output.
                    var ResultErrorPE = (from y in ResultErrorRows select new { PE = y.Attribute(PEField).Value }).ToArray();
                    if (ResultErrorPE.Count() > 0)
                    {
                        foreach (var X in ResultErrorPE)
                        {
                            iErrCount = iErrCount + 1;
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrMsg + ":-" + Field + "|" + PEField + ":-" + WebUtility.HtmlEncode(X.PE) + "</td></tr>";
                        }
                    }
                    #endregion
                }
                if (val == "3")
                {
                    #region Conditional Check
                    // Uses the same three-name Field as ValType 2, but here a row fails when two
                    // or more of the three are filled. For example, A="x", B="y", C="" is
                    // reported, while only A filled, or none filled, passes.
                    string[] Split = Field.Split('|');
                    var ResultBaseRows = from q in ObjXDocStagging.Descendants("Row") where q.Attribute("PreLnkBaseId").Value == PreLnkBaseId select q;
                    var ResultErrorRows = from x in ResultBaseRows where (x.Attribute(Split[0]).Value.Trim() != "" && x.Attribute(Split[1]).Value.Trim() != "") || (x.Attribute(Split[0]).Value.Trim() != "" && x.Attribute(Split[2]).Value.Trim() != "") || (x.Attribute(Split[1]).Value.Trim() != "" && x.Attribute(Split[2]).Value.Trim() != "") || (x.Attribute(Split[1]).Value.Trim() != "" && x.Attribute(Split[2]).Value.Trim() != "") select x;

                    var ResultErrorPE = (from y in ResultErrorRows select new { PE = y.Attribute(PEField).Value }).ToArray();
                    if (ResultErrorPE.Count() > 0)
                    {
                        foreach (var X in ResultErrorPE)
                        {
                            iErrCount = iErrCount + 1;
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrMsg + ":-" + Field + "|" + PEField + ":-" + WebUtility.HtmlEncode(X.PE) + "</td></tr>";
                        }
                    }
                    #endregion
                }
                if (val == "4")
                {
                    #region Non-Mandatory check ===sheet-1,1.3.3.2
                    // ManField names the attribute that becomes required once Field is non-blank.
                    // Field filled with ManField blank is reported, while both blank passes.
                    string ManField = xeConfig.Attribute("ManField").Value;
                    var ResultBaseRows = from q in ObjXDocStagging.Descendants("Row") where q.Attribute("PreLnkBaseId").Value == PreLnkBaseId select q;
                    var ResultErrorRows = from x in ResultBaseRows where x.Attribute(Field).Value.Trim() != "" && x.Attribute(ManField).Value.Trim() == "" select x;
                    var ResultErrorPE = (from y in ResultErrorRows select new { PE = WebUtility.HtmlEncode(y.Attribute(PEField).Value) }).ToArray();
                    if (ResultErrorPE.Count() > 0)
                    {
                        foreach (var X in ResultErrorPE)
                        {
                            iErrCount = iErrCount + 1;
                            // Unlike the other FIM100 rules, this message leaves out Field and
                            // shows only ErrMsg, PEField and the encoded value.
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrMsg + "|" + PEField + ":-" + X.PE + "</td></tr>";
                        }
                    }

                    #endregion
                }
            }
        }
        
        /// <summary>
        /// Rules for FormIds 1005 and 1009. ValType 1 requires ManField whenever Field is filled.
        /// ValTypes 2 and 3 look up Field's trimmed value in the pipe-separated CompareValue list,
        /// and on a match require DepField to be blank (2) or filled (3). The rules read staged
        /// rows under the configured PreLnkBaseId and report each offending row by its HTML-encoded
        /// PEField value.
        /// </summary>
        public void FnValidateFormFIM500(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string PreLnkBaseId = "";
            string val = "";
            string Field = "";
            string SheetTableName = "";
            string PEField = "";
            string ErrMsg = "";
            IEnumerable<XElement> readConfig = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("FormId").Value == FormId.ToString() select q;
            IEnumerable<XElement> readStagFile = ObjXDocStagging.Descendants("Row");
            foreach (XElement xeConfig in readConfig)
            {
                PreLnkBaseId = xeConfig.Attribute("PreLnkBaseId").Value;
                val = xeConfig.Attribute("ValType").Value;
                Field = xeConfig.Attribute("Field").Value;
                SheetTableName = xeConfig.Attribute("SheetTableName").Value;
                PEField = xeConfig.Attribute("PEField").Value;
                ErrMsg = xeConfig.Attribute("ErrorMssg").Value;
                if (val == "1")//these work for mandatory checking
                {
                    #region Non-Mandatory check ===sheet-1
                    string ManField = xeConfig.Attribute("ManField").Value;
                    var ResultBaseRows = from q in readStagFile where q.Attribute("PreLnkBaseId").Value == PreLnkBaseId select q;
                    var ResultErrorRows = from q in ResultBaseRows where q.Attribute(Field).Value.Trim() != "" && q.Attribute(ManField).Value.Trim() == "" select q;
                    var ResultErrorPE = (from x in ResultErrorRows select new { PE = WebUtility.HtmlEncode(x.Attribute(PEField).Value) }).ToArray();
                    if (ResultErrorPE.Count() > 0)
                    {
                        foreach (var ErFi in ResultErrorPE)
                        {
                            iErrCount = iErrCount + 1;
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrMsg + ":-" + Field + "|" + PEField + ":-" + ErFi.PE + "</td></tr>";
                        }

                    }
                    #endregion
                }
                if (val == "2")//for Coditional Mandatory
                {
                    #region Coditional Mandatory
                    // CompareValue lists the trigger values, for example "A|B". A row with Field
                    // "B" and a non-blank DepField is reported, while a row with Field "C" is
                    // never checked. Matching is exact and case-sensitive, and the list entries
                    // are not trimmed.
                    List<string> ComField = xeConfig.Attribute("CompareValue").Value.Split('|').ToList();
                    string Depend = xeConfig.Attribute("DepField").Value;
                    var ResultBaseRows = from q in readStagFile where q.Attribute("PreLnkBaseId").Value == PreLnkBaseId select q;
                    var ResultErrorRows = from q in ResultBaseRows where ComField.Contains(q.Attribute(Field).Value.Trim()) && q.Attribute(Depend).Value.Trim() != "" select q;
                    var ResultErrorPE = (from x in ResultErrorRows select new { PE = WebUtility.HtmlEncode(x.Attribute(PEField).Value) }).ToArray();
                    if (ResultErrorPE.Count() > 0)
                    {
                        foreach (var ErFi in ResultErrorPE)
                        {
                            iErrCount = iErrCount + 1;
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrMsg + ":-" + Field + "|" + PEField + ":-" + ErFi.PE + "</td></tr>";

                        }
                    }
                    #endregion
                }
                if (val == "3")//for Coditional Mandatory
                {
                    #region Coditional Mandatory
                    List<string> ComField = xeConfig.Attribute("CompareValue").Value.Split('|').ToList();
                    string Depend = xeConfig.Attribute("DepField").Value;
                    var ResultBaseRows = from q in readStagFile where q.Attribute("PreLnkBaseId").Value == PreLnkBaseId select q;
                    // The inverse of ValType 2. With CompareValue "A|B", a row with Field "A" and
                    // a blank DepField is reported, so a trigger value makes DepField required.
                    var ResultErrorRows = from q in ResultBaseRows where ComField.Contains(q.Attribute(Field).Value.Trim()) && q.Attribute(Depend).Value.Trim() == "" select q;
                    var ResultErrorPE = (from x in ResultErrorRows select new { PE = WebUtility.HtmlEncode(x.Attribute(PEField).Value) }).ToArray();
                    if (ResultErrorPE.Count() > 0)
                    {
                        foreach (var ErFi in ResultErrorPE)
                        {
                            iErrCount = iErrCount + 1;
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrMsg + ":-" + Field + "|" + PEField + ":-" + ErFi.PE + "</td></tr>";
                        }
                    }
                    #endregion
                }
            }
        }
        
        /// <summary>
        /// Called for FormId 1004, with only ValType 1: any staged row under PreLnkBaseId whose
        /// Field is filled but whose ManField is blank is reported. Configuration rows with other
        /// ValTypes for this form are read but produce nothing.
        /// </summary>
        public void FnValidateFormFIM400(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string PreLnkBaseId = "";
            string val = "";
            string Field = "";
            string SheetTableName = "";
            string PEField = "";
            string ErrMsg = "";
            IEnumerable<XElement> readConfig = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("FormId").Value == FormId.ToString() select q;
            IEnumerable<XElement> readStagFile = ObjXDocStagging.Descendants("Row");
            foreach (XElement xeConfig in readConfig)
            {
                PreLnkBaseId = xeConfig.Attribute("PreLnkBaseId").Value;
                val = xeConfig.Attribute("ValType").Value;
                Field = xeConfig.Attribute("Field").Value;
                SheetTableName = xeConfig.Attribute("SheetTableName").Value;
                PEField = xeConfig.Attribute("PEField").Value;
                ErrMsg = xeConfig.Attribute("ErrorMssg").Value;
                if (val == "1")//these work for mandatory checking
                {
                    #region Mandatory Check
                    string ManField = xeConfig.Attribute("ManField").Value;
                    var ResultBaseRows = from q in readStagFile where q.Attribute("PreLnkBaseId").Value == PreLnkBaseId select q;
                    var ResultErrorRows = from q in ResultBaseRows where q.Attribute(Field).Value.Trim() != "" && q.Attribute(ManField).Value.Trim() == "" select q;
                    var ResultErrorPE = (from x in ResultErrorRows select new { PE = WebUtility.HtmlEncode(x.Attribute(PEField).Value) }).ToArray();
                    if (ResultErrorPE.Count() > 0)
                    {
                        foreach(var ErFi in ResultErrorPE)
                        {
                            iErrCount = iErrCount + 1;
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrMsg + ":-" + Field + "|" + PEField + ":-" + ErFi.PE + "</td></tr>";
                        }
                        
                    }
                    #endregion
                }
            }
        }
        /// <summary>
        /// Called for FormId 1001, with the same ValType 1 rule as FnValidateFormFIM400. For
        /// example, Field "10" with ManField "" gives one row naming the encoded PEField value.
        /// </summary>
        public void FnValidateFormFIM200(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string PreLnkBaseId = "";
            string val = "";
            string Field = "";
            string SheetTableName = "";
            string PEField = "";
            string ErrMsg = "";

            IEnumerable<XElement> readConfig = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("FormId").Value == FormId.ToString() select q;
            IEnumerable<XElement> readStagFile = ObjXDocStagging.Descendants("Row");
            foreach (XElement xeConfig in readConfig)
            {
                PreLnkBaseId = xeConfig.Attribute("PreLnkBaseId").Value;
                val = xeConfig.Attribute("ValType").Value;
                Field = xeConfig.Attribute("Field").Value;
                SheetTableName = xeConfig.Attribute("SheetTableName").Value;
                PEField = xeConfig.Attribute("PEField").Value;
                ErrMsg = xeConfig.Attribute("ErrorMssg").Value;
                if (val == "1")//Non-Mandatory check
                {
                    #region Check Cell in Not Null
                    string ManField = xeConfig.Attribute("ManField").Value;
                    var ResultBaseRows = from q in readStagFile where q.Attribute("PreLnkBaseId").Value == PreLnkBaseId select q;
                    var ResultErrorRows = from q in ResultBaseRows where q.Attribute(Field).Value.Trim() != "" && q.Attribute(ManField).Value.Trim() == "" select q;
                    var ResultErrorPE = (from x in ResultErrorRows select new { PE = WebUtility.HtmlEncode(x.Attribute(PEField).Value) }).ToArray();
                    if (ResultErrorPE.Count() > 0)
                    {
                        foreach (var ErFi in ResultErrorPE)
                        {
                            iErrCount = iErrCount + 1;
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrMsg + ":-" + Field + "|" + PEField + ":-" + ErFi.PE + "</td></tr>";
                        }
                        
                    }
                    #endregion
                }
            }
        }
        
        //supervisory data config change area
        public void FnValidateFormSUP200(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            // Count rules for FormId 1008. For each configuration row, it counts staged rows under
            // CountPId whose CountCode attribute equals CountValue. It compares that count with
            // one summary value (ValType 2) or with the sum of two summary values (ValType 1),
            // taken from rows under SummationPId. A mismatch adds a single row whose text is only
            // ErrorMssg.
            string CountPId = "";
            string SummationPId = "";
            string ValType = "";
            string CountCode = "";
            string CountValue = "";
            string SummationFieldCode = "";
            string[] FieldADD = { "" };
            string SheetTableName = "";
            string ErrorMssg = "";
            // Each configuration row for this form needs all eight attributes read below, whatever
            // its ValType.
            IEnumerable<XElement> readConfig = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("FormId").Value == FormId.ToString() select q;
            IEnumerable<XElement> readStagFile = ObjXDocStagging.Descendants("Row");
            foreach (XElement xeConfig in readConfig)
            {
                CountPId = xeConfig.Attribute("CountPId").Value;
                SummationPId = xeConfig.Attribute("SummationPId").Value;
                ValType = xeConfig.Attribute("ValType").Value;
                CountCode = xeConfig.Attribute("CountCode").Value;
                CountValue = xeConfig.Attribute("CountValue").Value;
                SummationFieldCode = xeConfig.Attribute("SummationFieldCode").Value;
                SheetTableName = xeConfig.Attribute("SheetTableName").Value;
                ErrorMssg = xeConfig.Attribute("ErrorMssg").Value;
                if (ValType == "1")//SI work the logic for complex addition 
                {
                    #region check ADD field value logim in Summary Sheet
                    decimal CountResult = 0;
                    FieldADD = SummationFieldCode.Split('|');
                    // SummationFieldCode holds two codes separated by '|', and each is looked up
                    // under SummationPId, using the first match's Value. FirstOrDefault gives null
                    // when no row has that code, and .Value then throws NullReferenceException, so
                    // both summary rows must exist.
                    var ResultOne = (from dr in readStagFile where dr.Attribute("PreLnkBaseId").Value == SummationPId && dr.Attribute("Code").Value == FieldADD[0] select dr).Attributes("Value").FirstOrDefault().Value;
                    var ResultTwo = (from dr in readStagFile where dr.Attribute("PreLnkBaseId").Value == SummationPId && dr.Attribute("Code").Value == FieldADD[1] select dr).Attributes("Value").FirstOrDefault().Value;
                    // Rows under CountPId must carry the CountCode attribute. Rows under other
                    // PreLnkBaseIds are filtered out first and never read it.
                    var ResultCount = (from dr in readStagFile where dr.Attribute("PreLnkBaseId").Value == CountPId && dr.Attribute(CountCode).Value == CountValue select dr).Count();
                    CountResult = Convert.ToDecimal(ResultCount);
                    // Blank summary values count as 0. Example: three matching detail rows with
                    // summary values "2" and "1" pass, while "2" and "" give 3 != 2 and one error.
                    // A value such as "3.0" equals 3 because the comparison is decimal.
                    if (CountResult != (Convert.ToDecimal(ResultOne.Trim() == "" ? "0" : ResultOne) + Convert.ToDecimal(ResultTwo.Trim() == "" ? "0" : ResultTwo)))
                    {
                        iErrCount = iErrCount + 1;
                        StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrorMssg + "</td></tr>";
                    }
                    #endregion
                }
                if (ValType == "2")//for Non binding Rule.
                {
                    #region check ADD field value logim in Summary Sheet
                    decimal CountResult = 0;
                    FieldADD = SummationFieldCode.Split('|');
                    // Here the whole SummationFieldCode is one code and is not split. The count
                    // must equal that single summary value, with blank read as 0, so a count of 0
                    // and a blank summary pass.
                    var ResultSummation = (from dr in readStagFile where dr.Attribute("PreLnkBaseId").Value == SummationPId && dr.Attribute("Code").Value == SummationFieldCode select dr).Attributes("Value").FirstOrDefault().Value;
                    var ResultCount = (from dr in readStagFile where dr.Attribute("PreLnkBaseId").Value == CountPId && dr.Attribute(CountCode).Value == CountValue select dr).Count();
                    CountResult = Convert.ToDecimal(ResultCount);
                    if (CountResult != Convert.ToDecimal(ResultSummation.Trim() == "" ? "0" : ResultSummation))
                    {
                        iErrCount = iErrCount + 1;
                        StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrorMssg + "</td></tr>";
                    }
                    #endregion
                }
            }
        }
        //Supervisory data config change area
        public void FnValidateFormSUP100(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            // Applies the same two count-versus-summary rules as the FormId 1008 method, row for
            // row, for whatever FormId it is given.
            string CountPId = "";
            string SummationPId = "";
            string ValType = "";
            string CountCode = "";
            string CountValue = "";
            string SummationFieldCode = "";
            string[] FieldADD = { "" };
            string SheetTableName = "";
            string ErrorMssg = "";
            IEnumerable<XElement> readConfig = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("FormId").Value == FormId.ToString() select q;
            IEnumerable<XElement> readStagFile = ObjXDocStagging.Descendants("Row");
            foreach (XElement xeConfig in readConfig)
            {
                CountPId = xeConfig.Attribute("CountPId").Value;
                SummationPId = xeConfig.Attribute("SummationPId").Value;
                ValType = xeConfig.Attribute("ValType").Value;
                CountCode = xeConfig.Attribute("CountCode").Value;
                CountValue = xeConfig.Attribute("CountValue").Value;
                SummationFieldCode = xeConfig.Attribute("SummationFieldCode").Value;
                SheetTableName = xeConfig.Attribute("SheetTableName").Value;
                ErrorMssg = xeConfig.Attribute("ErrorMssg").Value;
                if (ValType == "1")//SI work the logic for complex addition 
                {
                    #region check ADD field value logim in Summary Sheet
                    decimal CountResult = 0;
                    FieldADD = SummationFieldCode.Split('|');
                    // Same two-code lookup under SummationPId as above, and a missing summary row
                    // throws NullReferenceException.
                    var ResultOne = (from dr in readStagFile where dr.Attribute("PreLnkBaseId").Value == SummationPId && dr.Attribute("Code").Value == FieldADD[0] select dr).Attributes("Value").FirstOrDefault().Value;
                    var ResultTwo = (from dr in readStagFile where dr.Attribute("PreLnkBaseId").Value == SummationPId && dr.Attribute("Code").Value == FieldADD[1] select dr).Attributes("Value").FirstOrDefault().Value;
                    var ResultCount = (from dr in readStagFile where dr.Attribute("PreLnkBaseId").Value == CountPId && dr.Attribute(CountCode).Value == CountValue select dr).Count();
                    CountResult = Convert.ToDecimal(ResultCount);
                    if (CountResult != (Convert.ToDecimal(ResultOne.Trim() == "" ? "0" : ResultOne) + Convert.ToDecimal(ResultTwo.Trim() == "" ? "0" : ResultTwo)))
                    {
                        iErrCount = iErrCount + 1;
                        StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrorMssg + "</td></tr>";
                    }
                    #endregion
                }
                if (ValType == "2")//for Non binding Rule.
                {
                    #region check ADD field value logim in Summary Sheet
                    decimal CountResult = 0;
                    FieldADD = SummationFieldCode.Split('|');
                    var ResultSummation = (from dr in readStagFile where dr.Attribute("PreLnkBaseId").Value == SummationPId && dr.Attribute("Code").Value == SummationFieldCode select dr).Attributes("Value").FirstOrDefault().Value;
                    var ResultCount = (from dr in readStagFile where dr.Attribute("PreLnkBaseId").Value == CountPId && dr.Attribute(CountCode).Value == CountValue select dr).Count();
                    CountResult = Convert.ToDecimal(ResultCount);
                    // The count must equal the single summary value, with blank read as 0.
                    if (CountResult != Convert.ToDecimal(ResultSummation.Trim() == "" ? "0" : ResultSummation))
                    {
                        iErrCount = iErrCount + 1;
                        StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrorMssg + "</td></tr>";
                    }
                    #endregion
                }
            }
        }
        /// <summary>
        /// Called for FormId 1010. ValType 1 links one summary value to another. ValTypes 2 to 4
        /// work per instrument, grouping staged rows by the INSTRUMENT attribute of the Group
        /// elements that contain them. ValType 5 is a per-row mandatory field check. The
        /// per-instrument rules report at most one row per instrument and rule.
        /// </summary>
        public void FnValidateFormCAR100(ref XDocument ObjXDocStagging, ref XDocument ObjXDocValConfig, ref XDocument xmlRecordError, ref int iErrCount, string ErrorFile, int FormId)
        {
            string PreLnkBaseId = "";
            string ValType = "";
            string Code = "";
            string ErrorMssg = "";
            string SheetTableName = "";
            string CompareVal = "";

            string ManPLId = "";
            string ManCode = "";
            string CodeToMatch = "";
            string valueToMatch = "";
            string CodeGroup = "";


            IEnumerable<XElement> readConfig = from q in ObjXDocValConfig.Descendants("Row") where q.Attribute("FormId").Value == FormId.ToString() select q;
            IEnumerable<XElement> readStagFile = ObjXDocStagging.Descendants("Row");
            foreach (XElement xeConfig in readConfig)
            {
                // Only ValType is read at the start, and each branch reads the attributes it
                // needs, so a configuration row needs only those for its own type.
                ValType = xeConfig.Attribute("ValType").Value;
                if (ValType == "1")
                {
                    PreLnkBaseId = xeConfig.Attribute("PreLnkBaseId").Value;
                    ValType = xeConfig.Attribute("ValType").Value;
                    Code = xeConfig.Attribute("Code").Value;
                    CompareVal = xeConfig.Attribute("CompareVal").Value;
                    ManPLId = xeConfig.Attribute("ManPLId").Value;
                    ManCode = xeConfig.Attribute("ManCode").Value;
                    SheetTableName = xeConfig.Attribute("SheetTableName").Value;
                    ErrorMssg = xeConfig.Attribute("ErrorMssg").Value;
                    // left is the Value of the first staged row with this PreLnkBaseId and Code,
                    // and right is the Value of the first row with ManPLId and ManCode. Either
                    // lookup throws NullReferenceException when no such row exists.
                    string left = (from dr in readStagFile where dr.Attribute("PreLnkBaseId").Value == PreLnkBaseId && dr.Attribute("Code").Value == Code select dr).Attributes("Value").FirstOrDefault().Value;
                    string right = (from dr in readStagFile where dr.Attribute("PreLnkBaseId").Value == ManPLId && dr.Attribute("Code").Value == ManCode select dr).Attributes("Value").FirstOrDefault().Value;

                    // When left equals CompareVal exactly (untrimmed, case-sensitive), right is
                    // required; otherwise right must be blank. Example with CompareVal "Yes": left
                    // "Yes" and right "" is an error, left "No" and right "5" is an error, and
                    // left "No" and right "" passes.
                    if (left == CompareVal)
                    {
                        if (right.Trim() == "")
                        {
                            iErrCount = iErrCount + 1;
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrorMssg + "</td></tr>";
                        }
                    }
                    else
                    {
                        if (right.Trim() != "")
                        {
                            iErrCount = iErrCount + 1;
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrorMssg + "</td></tr>";
                        }
                    }
                }
                else if (ValType == "2")
                {
                    SheetTableName = xeConfig.Attribute("SheetTableName").Value;
                    ErrorMssg = xeConfig.Attribute("ErrorMssg").Value;
                    // Collects distinct INSTRUMENT values from any element in the staging
                    // document. A value that never appears on a Group element has no rows below
                    // and is reported.
                    List<string> LstInstruments = (from m in ObjXDocStagging.Descendants().Attributes("INSTRUMENT") select m.Value).Distinct().ToList();
                    // Rows are taken from all descendants of every Group carrying the instrument,
                    // so several Groups for one instrument are pooled.
                    IEnumerable<XElement> stagValue = from q in ObjXDocStagging.Descendants("Group") where q.Attribute("INSTRUMENT") != null select q;
                    foreach (string StrInst in LstInstruments)
                    {
                        bool tFlag = false;
                        // An instrument passes as soon as one of its rows that has a Code and sits
                        // under PreLnkBaseId "11" has a non-blank Value. Rows without Code are
                        // skipped by the null test, which runs first, and rows with Code must also
                        // have PreLnkBaseId and Value.
                        foreach (XElement Xe in stagValue.Where(q => q.Attribute("INSTRUMENT").Value == StrInst).Descendants("Row"))
                        {
                            if (Xe.Attribute("Code") != null && Xe.Attribute("PreLnkBaseId").Value == "11" && Xe.Attribute("Value").Value.Trim() != "")
                            {
                                tFlag = true;
                                break;
                            }
                        }
                        // One error for each instrument without such a value, using only the
                        // configured message, so the row does not name the instrument.
                        if (tFlag==false)
                        {
                            iErrCount = iErrCount + 1;
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrorMssg + "</td></tr>";
                        }
                    }
                }
                else if (ValType == "3")
                {
                    SheetTableName = xeConfig.Attribute("SheetTableName").Value;
                    ErrorMssg = xeConfig.Attribute("ErrorMssg").Value;
                    List<string> LstInstruments = (from m in ObjXDocStagging.Descendants().Attributes("INSTRUMENT") select m.Value).Distinct().ToList();
                    IEnumerable<XElement> stagValue = from q in ObjXDocStagging.Descendants("Group") where q.Attribute("INSTRUMENT") != null select q;
                    foreach (string StrInst in LstInstruments)
                    {
                        bool tFlag = false;
                        string strVal = "";
                        string strDetail = "";
                        foreach (XElement Xe in stagValue.Where(q => q.Attribute("INSTRUMENT").Value == StrInst).Descendants("Row"))
                        {
                            // Looks for the row with Code "1037" under PreLnkBaseId "11". Its
                            // Value decides whether the instrument must have rows carrying SR_NO:
                            // "true" requires at least one, and "false" or blank requires none.
                            if (Xe.Attribute("Code") != null && Xe.Attribute("PreLnkBaseId").Value == "11" && Xe.Attribute("Code").Value == "1037")
                            {
                                strVal = Xe.Attribute("Value").Value;
                                if (strVal.Trim() == "true")
                                {

                                    // Counts rows with an SR_NO attribute across all Groups of
                                    // this instrument. Value "true" with two such rows passes;
                                    // with none, strDetail names the instrument and an error is
                                    // reported.
                                    int intCount = (from Xe1 in stagValue.Where(q => q.Attribute("INSTRUMENT").Value == StrInst).Descendants("Row") where Xe1.Attribute("SR_NO") != null select Xe1).Count();
                                    if (intCount > 0)
                                    {
                                        tFlag = true;
                                    }
                                    else
                                        strDetail = "|Non-compliant transitioned features ='True' No Value in subsequent table|instrument No.:-" + WebUtility.HtmlEncode(StrInst);
                                }
                                else if (strVal.Trim() == "false" || strVal.Trim() == "")
                                {
                                    // For example, Value "false" with zero SR_NO rows passes, and
                                    // with one such row it is an error.
                                    int intCount = (from Xe1 in stagValue.Where(q => q.Attribute("INSTRUMENT").Value == StrInst).Descendants("Row") where Xe1.Attribute("SR_NO") != null select Xe1).Count();
                                    if (intCount == 0)
                                    {
                                        tFlag = true;
                                    }
                                    else
                                        strDetail = "|Non-compliant transitioned features ='False'  Value present in subsequent table|instrument No.:-" + WebUtility.HtmlEncode(StrInst);
                                }
                            }
                        }
                        // An instrument also fails when it has no Code 1037 row, or when the Value
                        // is any other text, such as "True", since the comparison is
                        // case-sensitive. In those cases strDetail stays empty and only ErrorMssg
                        // is shown.
                        if (tFlag == false)
                        {
                            iErrCount = iErrCount + 1;
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrorMssg + strDetail + "</td></tr>";
                        }
                    }
                }
                else if (ValType == "4")
                {
                    //Rule-7 start from here.
                    CodeToMatch = xeConfig.Attribute("CodeToMatch").Value;
                    // CodeToMatch names the flag row, and CodeGroup the pipe-separated codes it
                    // governs, all under the configured PreLnkBaseId.
                    valueToMatch = xeConfig.Attribute("valueToMatch").Value;
                    CodeGroup = xeConfig.Attribute("CodeGroup").Value;
                    PreLnkBaseId = xeConfig.Attribute("PreLnkBaseId").Value;
                    SheetTableName = xeConfig.Attribute("SheetTableName").Value;
                    ErrorMssg = xeConfig.Attribute("ErrorMssg").Value;
                    List<string> LstInstruments = (from m in ObjXDocStagging.Descendants().Attributes("INSTRUMENT") select m.Value).Distinct().ToList();
                    IEnumerable<XElement> stagValue = from q in ObjXDocStagging.Descendants("Group") where q.Attribute("INSTRUMENT") != null select q;
                    foreach (string StrInst in LstInstruments)
                    {
                        bool tFlag = false;
                        foreach (XElement Xe in stagValue.Where(q => q.Attribute("INSTRUMENT").Value == StrInst).Descendants("Row"))
                        {
                            // Only rows whose Code equals CodeToMatch set the outcome. If an
                            // instrument has no such row, tFlag stays false and the instrument is
                            // reported.
                            if (Xe.Attribute("Code") != null && Xe.Attribute("PreLnkBaseId").Value == PreLnkBaseId && Xe.Attribute("Code").Value == CodeToMatch)
                            {
                                string strVal = Xe.Attribute("Value").Value;
                                if (strVal.Trim() == "true")
                                {
                                    // When the flag is "true", the instrument passes if any code
                                    // in CodeGroup has a non-blank Value. For example, with
                                    // CodeGroup "20|21", 20 blank and 21 "x" passes, while both
                                    // blank is an error.
                                    string[] arrCodeGroup = CodeGroup.Split('|');

                                    for (int i = 0; i < arrCodeGroup.Length; i++)
                                    {
                                        // FirstOrDefault returns null when the instrument has no
                                        // row for that code, and strFinal.sVal then throws
                                        // NullReferenceException, so every listed code needs a row
                                        // for each instrument.
                                        var strFinal = (from xe in stagValue.Where(q => q.Attribute("INSTRUMENT").Value == StrInst).Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == PreLnkBaseId) where xe.Attribute("Code") != null && xe.Attribute("Code").Value == arrCodeGroup[i] select new { sVal = xe.Attribute("Value").Value }).FirstOrDefault();
                                        if (strFinal.sVal.Trim() != "")
                                        {
                                            tFlag = true;
                                            break;
                                        }
                                    }
                                }
                                else if (strVal.Trim() == "false" || strVal.Trim() == "")
                                {
                                    string[] arrCodeGroup = CodeGroup.Split('|');
                                    // When the flag is "false" or blank, the instrument starts as
                                    // passing and fails on the first code with a non-blank Value,
                                    // so every code in CodeGroup must be blank.
                                    tFlag = true;
                                    for (int i = 0; i < arrCodeGroup.Length; i++)
                                    {
                                        var strFinal = (from xe in stagValue.Where(q => q.Attribute("INSTRUMENT").Value == StrInst).Descendants("Row").Where(q => q.Attribute("PreLnkBaseId").Value == PreLnkBaseId) where xe.Attribute("Code") != null && xe.Attribute("Code").Value == arrCodeGroup[i] select new { sVal = xe.Attribute("Value").Value }).FirstOrDefault();
                                        if (strFinal.sVal.Trim() != "")
                                        {
                                            tFlag = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        if (tFlag == false)
                        {
                            iErrCount = iErrCount + 1;
                            // Unlike ValType 2, this row names the encoded instrument, placed
                            // straight after ErrorMssg.
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + ErrorMssg + "Instrument No:-" + WebUtility.HtmlEncode(StrInst) + "</td></tr>";
                        }
                    }
                }
                else if (ValType == "5")
                {
                    PreLnkBaseId = xeConfig.Attribute("PreLnkBaseId").Value;
                    SheetTableName = xeConfig.Attribute("SheetTableName").Value;
                    ErrorMssg = xeConfig.Attribute("ErrorMssg").Value;
                    string PEField = xeConfig.Attribute("PEField").Value;
                    string Field = xeConfig.Attribute("Field").Value;
                    // Per-row mandatory check: each staged row under PreLnkBaseId with a blank
                    // Field is reported by its encoded PEField value, and every such row must
                    // carry both attributes.
                    var ResultErrorPE = (from q in ObjXDocStagging.Descendants("Row")
                                                      where q.Attribute("PreLnkBaseId").Value == PreLnkBaseId
                                                      select q).Where(x => x.Attribute(Field).Value.Trim() == "")
                                                           .Select(x => new { PrimaryField = WebUtility.HtmlEncode(x.Attribute(PEField).Value) }).ToArray();
                    if (ResultErrorPE.Count() > 0)
                    {
                        foreach (var X in ResultErrorPE)
                        {
                            iErrCount = iErrCount + 1;
                            // The row is closed in a second statement. Together the two statements
                            // build the same three-cell row as the other rules, with Field placed
                            // before the message.
                            StrTableRow = StrTableRow + "<tr><td>" + iErrCount.ToString() + "</td><td>" + SheetTableName + "</td><td>" + Field + ":" + ErrorMssg + "|" + PEField + ":" + X.PrimaryField;
                            StrTableRow = StrTableRow + @"</td></tr>";
                        }
                    }
                }
            }
        }
    }

}
