/*
 * Reads and writes INI-style profile files that live as blobs behind an AbsCloudStorageAdapter,
 * decoding and encoding them as Shift_JIS. GetAllProfileData parses a whole stream into section,
 * key and value dictionaries, with the empty-named section holding keys that appear before any
 * header. GetProfileString scans for a single value without building the dictionaries.
 * UpdateProfileString reads the existing blob if there is one, changes one key, and passes the
 * whole dictionary to UpdateProfileFile. That method rewrites and uploads the file in full, so
 * comments and the original layout are not kept.
 */
using Talsaro.App.DaldaVik;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Talsaro.App.DaldaVik
{
    public class CloudProfileUtil
    {
        /// <summary>
        /// Read-modify-write of the whole file with no lease passed. Missing sections are created,
        /// existing keys are overwritten, and a missing blob yields a new file that holds only this
        /// one key.
        /// </summary>
        public static void UpdateProfileString(AbsCloudStorageAdapter adpter, string iniPath, string sectionName, string KeyName, string KeyValue)
        {
            var iniData = new Dictionary<string, Dictionary<string, string>>();

            if (adpter.ExistsPath(iniPath))
            {
                using (Stream input = adpter.GetBlobStream(iniPath))
                {
                    iniData = GetAllProfileData(input);
                }
            }

            if (iniData.ContainsKey(sectionName))
            {
                iniData[sectionName][KeyName] = KeyValue;
            }
            else
            {
                iniData[sectionName] = new Dictionary<string, string>();
                iniData[sectionName][KeyName] = KeyValue;
            }
            UpdateProfileFile(adpter, iniPath, iniData);
        }

        /// <summary>
        /// Closing the StreamReader also closes the passed stream. A null stream gives an empty
        /// dictionary, without even the unnamed section.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> GetAllProfileData(Stream stream)
        {
            var result = new Dictionary<string, Dictionary<string, string>>();
            if (stream != null)
            {
                using (var file = new StreamReader(stream, Encoding.GetEncoding("Shift_JIS")))
                {
                    // []で囲まれた部分
                    var reSection = new Regex(@"^\s*\[(?<section>[^\]]+)\].*$", RegexOptions.Singleline | RegexOptions.CultureInvariant);

                    // 「キー = 値」のようなスタイル
                    var reKeyValue = new Regex(@"^\s*(?<name>[^=]+)=(?<value>.*?)(\s+;(?<comment>.*))?$", RegexOptions.Singleline | RegexOptions.CultureInvariant);
                    string currentSection = string.Empty;
                    // The unnamed section always exists, so keys that appear before any header
                    // have somewhere to go.
                    result[currentSection] = new Dictionary<string, string>();

                    while (true)
                    {
                        var line = file.ReadLine();
                        if (line == null)
                        {
                            break;
                        }

                        // Only truly empty lines are skipped here. Whitespace-only lines fall
                        // through and match neither pattern.
                        if (line.Length == 0)
                        {
                            continue;
                        }

                        if (line.StartsWith(";", StringComparison.Ordinal))
                        {
                            continue;
                        }

                        if (line.StartsWith("#", StringComparison.Ordinal))
                        {
                            continue;
                        }

                        // key=Value
                        Match matchKeyValue = reKeyValue.Match(line);
                        // The name is everything before the first '='. A trailing comment is split
                        // off only when whitespace comes before the ';'. For example, "k = v ;
                        // note" gives k=v, while "k=a;b" keeps "a;b" as the value. When a key
                        // repeats within a section, the last value wins.
                        if (matchKeyValue.Success)
                        {
                            result[currentSection][matchKeyValue.Groups["name"].Value.Trim()] = matchKeyValue.Groups["value"].Value.Trim();
                        }

                        // Both patterns are tried on every line. A header has no '=', so it is not
                        // also stored as a key.
                        Match matchSection = reSection.Match(line);
                        if (matchSection.Success)
                        {
                            currentSection = matchSection.Groups["section"].Value;
                            // A repeated header replaces the earlier dictionary, so only the keys
                            // after the last occurrence of that section survive.
                            result[currentSection] = new Dictionary<string, string>();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first matching value and stops reading. An empty sectionName searches the
        /// keys that come before the first header. A null stream or a missing key gives defaultVal,
        /// and the passed stream is closed when reading ends.
        /// </summary>
        public static string GetProfileString(string sectionName, string KeyName, string defaultVal, Stream stream)
        {
            string ret = defaultVal;
            if (stream != null)
            {
                using (var file = new StreamReader(stream, Encoding.GetEncoding("Shift_JIS")))
                {
                    var reKeyValue = new Regex(@"^\s*(?<name>[^=]+)=(?<value>.*?)(\s+;(?<comment>.*))?$", RegexOptions.Singleline | RegexOptions.CultureInvariant);
                    var reSection = new Regex(@"^\s*\[(?<section>[^\]]+)\].*$", RegexOptions.Singleline | RegexOptions.CultureInvariant);
                    string currentSection = string.Empty;

                    while (true)
                    {
                        var line = file.ReadLine();
                        if (line == null)
                        {
                            break;
                        }

                        if (line.Length == 0)
                        {
                            continue;
                        }

                        if (line.StartsWith(";", StringComparison.Ordinal))
                        {
                            continue;
                        }

                        if (line.StartsWith("#", StringComparison.Ordinal))
                        {
                            continue;
                        }

                        // Checked before the header test, so a header line is compared against the
                        // previous section. Since it has no '=', this is harmless.
                        if (sectionName == currentSection)
                        {
                            Match matchKeyValue = reKeyValue.Match(line);
                            if (matchKeyValue.Success && matchKeyValue.Groups["name"].Value.Trim() == KeyName)
                            {
                                ret = matchKeyValue.Groups["value"].Value.Trim();
                                break;
                            }
                        }

                        Match matchSection = reSection.Match(line);
                        if (matchSection.Success)
                        {
                            currentSection = matchSection.Groups["section"].Value;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds the whole file as text and uploads it under leaseId, replacing the existing blob
        /// contents. Sections follow the dictionary's enumeration order, and keys are written
        /// sorted as key=value with no spaces.
        /// </summary>
        public static void UpdateProfileFile(AbsCloudStorageAdapter adpter, string iniPath, Dictionary<string, Dictionary<string, string>> profileData, string leaseId = "")
        {
            var sb = new StringBuilder();
            foreach (var section in profileData)
            {
                // Sections with no keys are omitted. The unnamed section is written without a
                // header, so its keys land at the top of the file, where a later read puts them
                // back in the unnamed section.
                if (0 < section.Value.Count)
                {
                    if (!string.IsNullOrEmpty(section.Key))
                    {
                        sb.AppendLine("[" + section.Key + "]");
                    }
                    foreach (KeyValuePair<string, string> kv in section.Value.OrderBy(e => e.Key))
                    {
                        sb.AppendLine(kv.Key + "=" + kv.Value);
                    }
                }
            }
            using (var memorystream = new MemoryStream(Encoding.GetEncoding("Shift-JIS").GetBytes(sb.ToString())))
            {
                adpter.UploadStream(memorystream, iniPath, leaseId);
            }
        }
    }
}
