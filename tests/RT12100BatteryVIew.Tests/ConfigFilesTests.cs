/*
 * Loads the three XML configuration files copied beside the test assembly and checks them against
 * example device replies stored under Data/. For each interface, its regex cuts a reply into
 * parts, and every item regex must match inside each part. Every flag taken from an SE item must
 * have an entry in the sign-explanation file. The test also checks the item keys other code looks
 * up, the offline-module pattern, and the prompt/reply step structure of each setting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using RT12100BatteryVIew.Model.AssistClass;
using RT12100BatteryVIew.Model.ConfigFIles.FonctionConfigFileAndClass;
using RT12100BatteryVIew.Model.ConfigFIles.InterfaceClass;
using RT12100BatteryVIew.Model.ConfigFIles.SignExplainClass;
using Xunit;

namespace RT12100BatteryVIew.Tests
{
    public class ConfigFilesTests
    {
        /// <summary>
        /// Joins the test output directory with the given parts; for example, OutPath("Data",
        /// "info.txt") gives the base directory, then Data, then info.txt.
        /// </summary>
        private static string OutPath(params string[] parts) => Path.Combine(new[] { AppContext.BaseDirectory }.Concat(parts).ToArray());

        /// <summary>
        /// The example reply of one command, kept under Data/.
        /// </summary>
        internal static string Reply(string name) => File.ReadAllText(OutPath("Data", name));

        [Fact]
        public void ConfigFiles_LoadAndMatchTheExampleReplies()
        {
            RootClass system_root = StaticClass.DeserializeFile<RootClass>(OutPath("Model", "ConfigFIles", "InterfaceFiles", "Systemfile.xml"));
            SE_RootClass signexplain_root = StaticClass.DeserializeFile<SE_RootClass>(OutPath("Model", "ConfigFIles", "SignExplainFiles", "SignExplain.xml"));
            Fc_RootClass fonctionconfig_root = StaticClass.DeserializeFile<Fc_RootClass>(OutPath("Model", "ConfigFIles", "FonctionConfigFileAndClass", "FonctionConfigFile.xml"));
            // A missing file yields null rather than an exception.
            Assert.Null(StaticClass.DeserializeFile<RootClass>(OutPath("Model", "missing.xml")));

            // title, example reply, whether the regex cuts each line of a list
            var replies = new (string, string, bool)[]
            {
                ("系统主界面", "pwr.txt", false),
                ("模组主界面", "cscd_pwr.txt", false),
                ("模组主界面info信息", "cscd_info.txt", false),
                ("数据扫描界面", "cell.txt", true),
                ("日志总数", "datalist_num.txt", false),
                ("日志扫描", "datalist_show.txt", true),
                ("info命令信息", "info.txt", false),
            };
            var flags = new List<string>();
            foreach (var (title, file, is_list) in replies)
            {
                InterFaceClass ifc = system_root.InterFaceClass_List.FirstOrDefault(obj => obj.Str_Title == title);
                Assert.True(ifc != null, title);
                MatchCollection parts = new Regex(ifc.Str_Regex).Matches(Reply(file));
                // A list reply must split into at least two matches, which proves that the regex
                // repeats once per line. Other replies need only one match.
                Assert.True(parts.Count > (is_list ? 1 : 0), title);
                // For a non-list reply, only the first match is checked.
                foreach (Match part in is_list ? parts.Cast<Match>() : parts.Cast<Match>().Take(1))
                {
                    // Items translated as "OL" are not required to match the example part.
                    foreach (ItemClass ic in ifc.Item_List.Where(obj => obj.Str_Tranlate != "OL"))
                    {
                        Match value = new Regex(ic.Str_Regex).Match(part.Value);
                        Assert.True(value.Success, $"{title} {ic.Str_Key}");
                        if (ic.Str_Tranlate == "SE")
                        {
                            // An SE value can hold several flags joined by '/'; for example, "A/B"
                            // adds both "A" and "B" to be checked below.
                            flags.AddRange(value.Value.Split('/'));
                        }
                    }
                }
            }

            // Every flag the examples show is explained.
            Assert.All(flags, flag => Assert.Contains(signexplain_root.Item_List, obj => obj.Str_Key == flag));

            // The main page sizes the module list from its Num item; the log names use Product and Sn.
            Assert.Contains(system_root.InterFaceClass_List.First(obj => obj.Str_Title == "系统主界面").Item_List, obj => obj.Str_Key == "Num");
            // Order matters here: the first two info items must be Product and then Sn.
            Assert.Equal(new[] { "Product", "Sn" }, system_root.InterFaceClass_List.First(obj => obj.Str_Title == "info命令信息").Item_List.Select(obj => obj.Str_Key).Take(2));

            // An offline module is not cut by the module regex, and MainAnalysisMethod's offline test finds it.
            string offline = Reply("cscd_pwr_offline.txt");
            // The offline reply must not match the module interface regex, so an offline module
            // yields no row.
            Assert.DoesNotMatch(system_root.InterFaceClass_List.First(obj => obj.Str_Title == "模组主界面").Str_Regex, offline);
            // The pattern requires a two-digit field, a time such as 12:30:45, and then at least
            // eleven dashes separated by whitespace.
            Assert.Matches("\\d{2}\\s+(\\d{2}:){2}\\d{2}\\s+(-\\s+){10,}-", offline);

            // Settings: a prompt before each command, whose regex accepts the example reply.
            Assert.Contains(fonctionconfig_root.SetItemClass_List, obj => obj.Step_List.Any(step => step.Str_Command == "date {0}"));
            foreach (SetItemClass setitem in fonctionconfig_root.SetItemClass_List)
            {
                for (int i = 0; i < setitem.Step_List.Count; i++)
                {
                    StepClass step = setitem.Step_List[i];
                    // Every type "1" step must follow a type "0" step. If a type "1" step comes
                    // first, i - 1 is -1 and the indexer throws, so the test fails.
                    if (step.Str_Type == "1")
                    {
                        Assert.Equal("0", setitem.Step_List[i - 1].Str_Type);
                        // The example reply for a setting is read from a file named after its key
                        // plus ".txt".
                        Assert.Matches(step.Str_Regex, Reply(setitem.Str_Key + ".txt"));
                        // The timeout must parse as a whole number; text that is not numeric
                        // throws a FormatException.
                        Assert.True(int.Parse(step.Str_Outtime) > 0);
                    }
                }
            }
        }
    }
}
