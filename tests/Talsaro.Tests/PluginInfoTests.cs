/*
 * Tests the plugin catalogue reader, the string resource reader, item name lists and job
 * information parsing. The catalogue readers find plugins relative to the program, so Install
 * writes plugin and item XML files for two languages under an install folder. RunInHost then emits
 * a throwaway host.exe into the bin folder beside it, runs it as the entry assembly of a fresh
 * application domain, and calls ReadCatalogue there. The callback hands every result back as one
 * pipe-joined string stored in the domain's data slot. The second test reads an item list file and
 * an in-memory job document directly, without a host.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Xml;
using Talsaro.App.DataManagerUtility;
using Xunit;

namespace Talsaro.Tests
{
    public class PluginInfoTests
    {
        /// <summary>
        /// Format arguments: {0} is the product code, {1} the product name and {2} the language
        /// tag. Each language file's names therefore carry their language and show which file was
        /// read. Datatype 10 (dbid 100) converts and is an image; datatype 11 is neither.
        /// </summary>
        const string PluginXml = @"<plugin><product code='{0}'>{1}</product><dispname>{2}</dispname>
<drives exist='true'><drive name='{2} drive' id='1'/></drives>
<datatypes><datatype name='{2} image' id='10' convert='true' image='true' dbid='100'/><datatype name='{2} value' id='11' convert='false' image='false' dbid='101'/></datatypes>
<resources><string id='5' data='{2}\r\nline'/></resources></plugin>";

        /// <summary>
        /// Item names exist for dbid 100 only, so datatype 11 (dbid 101) ends up with an empty item
        /// list.
        /// </summary>
        const string ItemList = "<items><datatype dbid='100'><item id='1' value='{0} width'/><item id='2' value='{0} height'/></datatype></items>";

        // <install>/bin/host.exe is the program; the plugins sit in <install>/plugin/<product>/
        static string Install()
        {
            // The install folder is the directory of the temp-file helper; plugin/Vision is
            // created inside it, and CreateDirectory does nothing if it already exists.
            string install = Path.GetDirectoryName(TalsaroXmlTests.TempFile("x"));
            string plugin = Path.Combine(install, "plugin", "Vision");
            Directory.CreateDirectory(plugin);
            foreach (string lang in new[] { "ja", "en" })
            {
                // Product code 7 and name Vision, with the language tag written into each name;
                // plugin_en.xml, for example, holds "en drive".
                File.WriteAllText(Path.Combine(plugin, "plugin_" + lang + ".xml"), string.Format(PluginXml, 7, "Vision", lang));
                File.WriteAllText(Path.Combine(plugin, "ItemNameList_" + lang + ".xml"), string.Format(ItemList, lang));
            }
            return install;
        }

        // Runs the callback in an application domain whose entry assembly is <install>/bin/host.exe.
        static string RunInHost(string install, CrossAppDomainDelegate callback)
        {
            string bin = Path.Combine(install, "bin");
            Directory.CreateDirectory(bin);
            // Save-only access writes the assembly to disk so ExecuteAssembly can load it as a
            // file; it is never run in the current domain.
            AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("host"), AssemblyBuilderAccess.Save, bin);
            TypeBuilder tb = ab.DefineDynamicModule("host", "host.exe").DefineType("Host", TypeAttributes.Public);
            MethodBuilder main = tb.DefineMethod("Main", MethodAttributes.Public | MethodAttributes.Static, typeof(void), Type.EmptyTypes);
            // Main only returns, because the host's only job is to become the new domain's entry
            // assembly.
            main.GetILGenerator().Emit(OpCodes.Ret);
            tb.CreateType();
            ab.SetEntryPoint(main, PEFileKinds.ConsoleApplication);
            ab.Save("host.exe");

            // ApplicationBase is the test's own base directory, so the new domain can resolve the
            // test and application assemblies the callback needs.
            AppDomain domain = AppDomain.CreateDomain("host", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory });
            try
            {
                // Executing the host first makes it the domain's entry assembly before the
                // callback runs in that domain.
                domain.ExecuteAssembly(Path.Combine(bin, "host.exe"));
                domain.DoCallBack(callback);
                return (string)domain.GetData("result");
            }
            finally
            {
                // Unloading in finally drops the domain even if the callback throws; the emitted
                // host.exe stays on disk.
                AppDomain.Unload(domain);
            }
        }

        static void ReadCatalogue()
        {
            LogWriter log = null;
            var plugins = new PluginInfoCollector();
            Hashtable names = null;
            int code = -1;
            var data = new PluginInfoCollector.PluginData();
            // Arguments are evaluated left to right, so the order matters here. names is assigned
            // before ContainsKey reads it. GetPluginCode fills code by ref before the following
            // code argument is read. GetPluginData fills data before data.DispName is read. The
            // expected string shows that a true flag selects the English file and false the
            // Japanese one.
            string result = string.Join("|", plugins.Initialize(ref log), (names = plugins.GetProductNameInfo(true)).Count, names.ContainsKey("Vision"),
                plugins.GetDataTypeName(10, false), plugins.GetDriveName("Vision", 1, true), plugins.IsConvertEnableDataType(10, true), plugins.IsImageDataType(11, true),
                plugins.GetPluginName(7, false), plugins.GetPluginCode("Vision", true, ref code), code, plugins.GetPluginData("Vision", false, ref data),
                data.DispName, data.DatatypeData[0].ItemData.Count, data.DatatypeData[0].ItemData[1].Name, data.DatatypeData[1].ItemData.Count);
            var strings = new StringResourceCollector();
            // Initialize returns 0 for the installed product and 10 for "None", which has no
            // plugin folder. String id 6 has no resource and comes back empty.
            result += "|" + string.Join("|", strings.Initialize("Vision", ref log), strings.GetDrive(1, true), strings.GetString(5, false), strings.GetString(6, false), new StringResourceCollector().Initialize("None", ref log));
            // While DoCallBack runs, the current domain is the host domain, so this SetData is
            // what RunInHost reads back.
            AppDomain.CurrentDomain.SetData("result", result);
        }

        [Fact]
        public void PluginCatalogueAndStrings()
        {
            // Datatype 10 has two item names, the second being "ja height"; datatype 11 has none,
            // hence the trailing 0 before the string-resource results.
            Assert.Equal("0|1|True|ja image|en drive|True|False|Vision|True|7|True|ja|2|ja height|0|0|en drive|ja\r\nline||10",
                RunInHost(Install(), ReadCatalogue));
        }

        [Fact]
        public void ItemNamesAndJobInformation()
        {
            // The file name follows the item-list pattern, but its content uses another layout,
            // with one section per data kind.
            string file = TalsaroXmlTests.TempFile("ItemNameList_en.xml");
            File.WriteAllText(file, "<root><TrendData file_type='0'><item_name id='1' name='Time'/><item_name id='2' name='Seq'/></TrendData>"
                + "<AlarmData file_type='1'><item_name id='9' name='Message'/></AlarmData></root>");
            LogWriter log = null;
            var names = new ItemNames(file, "TrendData");
            // ReadItemNames returns 0 on success; a missing file (below) returns 2.
            Assert.Equal(0, names.ReadItemNames(ref log));
            Assert.Equal("Seq", names.GetItemName("2"));
            // Id 9 sits under AlarmData, outside the TrendData section chosen in the constructor,
            // so the lookup returns an empty string.
            Assert.Equal("", names.GetItemName("9"));
            // GetIdList matches the section's file_type attribute, and "0" is the one on
            // TrendData.
            Assert.Equal(new[] { "1", "2" }, names.GetIdList("0").ToArray());
            Assert.Equal(2, new ItemNames(file + ".none", "TrendData").ReadItemNames(ref log));

            var doc = new XmlDocument();
            // Job 1 comes before job 4, so the lookup has to match on id rather than take the
            // first job.
            doc.LoadXml(@"<root><jobs><job id='1' name='other'/><job id='4' name='nightly' createdate='2024/05/01' update='2024/05/02' del='false'>
<plugintype name='Vision' type='2' icon='3'/><getfolderpath>/data/in</getfolderpath><host>127.0.0.1</host><portno>8080</portno>
<drive name='C:' id='1'><datatype id='10' del='true' dbtablename='t' dbdatecolname='d' dbmsecorlessunit='3' dbmsecorlesscolname='ms'><field name='f' dbtype='int' newname='g' type='LONG'/></datatype></drive>
<jobinfo type='1' startdate='2024/05/03' interval='10' intervalunit='2'/><uploadFile name='a.csv' path='repo' localPath='local'/>
<dbproduct>2</dbproduct><authmode>1</authmode><dbname>db</dbname><auth userid='u' password='p'/></job></jobs></root>");
            var job = new JobInformation.JobData();
            // Returns 0 when id 4 is found; the unknown id 5 below returns 1.
            Assert.Equal(0, JobInformation.GetJobInformation(4, ref doc, ref job));
            // Attribute and element text is parsed into typed fields: del "false" becomes a bool,
            // while type, portno and dbproduct become ints.
            Assert.Equal(new object[] { "nightly", "2024/05/02", false, "Vision", 2, "/data/in", 8080, 2, "db", "u", "p", "local" },
                new object[] { job.Name, job.Update, job.Del, job.PluginData.Name, job.PluginData.Type, job.Getfolderpath, job.Portno, job.DbProductId, job.DbName, job.AuthInfo.UserId, job.AuthInfo.Password, job.UploadFile.LocalPath });
            JobInformation.DatatypeData datatype = job.DriveData[0].DatatypeData[0];
            // The field type text "LONG" is kept as TypeString; Interval and Intervalunit come
            // from the jobinfo element.
            Assert.Equal(new object[] { true, "t", 3, "LONG", 10, 2 }, new object[] { datatype.Del, datatype.DbTblName, datatype.MSecOrLessUnit, datatype.FiledList[0].TypeString, job.JobinfoData.Interval, job.JobinfoData.Intervalunit });
            Assert.Equal(1, JobInformation.GetJobInformation(5, ref doc, ref job));
        }
    }
}
