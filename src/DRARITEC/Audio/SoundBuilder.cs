/*
 * Regenerates the Sound enum source file from the Master Audio group names on this object, keeping
 * the numbers of sounds that still exist so stored values stay stable. BuildSoundsEnum either
 * creates the file from a template or parses the existing file into _baseSound. AddMasterAudio
 * then merges in the current group names, and EnumBaseSound writes the list back into the
 * template. New sounds get numbers above the previous maximum, and sounds whose group is gone are
 * dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace DRARITEC.Audio
{
    public class SoundBuilder : MonoBehaviour
    {
        /// <summary>
        /// Finds the start of the enum body: the None entry, with optional whitespace around '='.
        /// </summary>
        private string _patern = @"None\s*=\s*-1";
        /// <summary>
        /// {0} is filled with string.Replace, not string.Format, so the literal braces of the
        /// namespace and enum do no harm.
        /// </summary>
        private readonly string _baseContent = "namespace DRARITEC.Audio\n" +
                                               "{\n" +
                                               "    /// <summary>\n" +
                                               "    /// Должен совпадать со списком звуков в Master Audio\n" +
                                               "    /// Прежде чем вставить новый звук, найди максимальный: твой звук = n+1\n" +
                                               "    /// </summary>\n" +
                                               "    /// \n" +
                                               "    public enum Sound\n" +
                                               "    {\n" +
                                               "        {0}\n" +
                                               "    };\n" +
                                               "}";

        private string _content = string.Empty;
        /// <summary>
        /// Resolved against the process working directory, so the result depends on it being the
        /// project root.
        /// </summary>
        private readonly string _fullPathName = Environment.CurrentDirectory + "/Assets/Scripts/Audio/Sound.cs";

        private List<EnumSound> _baseSound = new List<EnumSound>();
        private List<EnumSound> _enumSound = new List<EnumSound>();

        public void BuildSoundsEnum()
        {
            if (!FileManager.GetFileExists(_fullPathName))
            {
                FileManager.CreateFile(_fullPathName);
                FileManager.AppendFileContents(_fullPathName, _baseContent);
                _content = _baseContent;

                // A new file starts with only None = -1, so FindMaxValue gives -1 and the first
                // group gets 0.
                _baseSound.Add(new EnumSound {key = "None", value = -1});
            }
            else
            {
                _content = FileManager.GetFileContents(_fullPathName);
                ParseContent();
            }

            var ma = GetComponent<MasterAudio>();
            var soundsList = new List<string>(ma.GroupNames);
            // Skips the first two group names, which never become enum members. This throws if
            // there are fewer than two groups.
            soundsList.RemoveRange(0, 2);
            AddMasterAudio(soundsList);

            // The file is always rebuilt from the template, so anything outside the enum members
            // is rewritten.
            _content = _baseContent.Replace("{0}", EnumBaseSound());
            FileManager.SetFileContents(_fullPathName, _content);
        }

        private void ParseContent()
        {
            // Takes the text from the None entry up to the last '};', strips all whitespace (line
            // ends, spaces, tabs), and splits on commas. Example: 'None = -1,\r\n Tap=0' gives None/-1
            // and Tap/0. Each piece must be key=integer, or indexing or int.Parse throws.
            string contentPart = Regex.Match(_content, _patern).Value;
            int startIndex = _content.IndexOf(contentPart);
            int endIndex = _content.LastIndexOf("};");
            string res = _content.Substring(startIndex, endIndex - startIndex);

            string processedContent = Regex.Replace(res, @"\s", string.Empty);
            var enumStr = processedContent.Split(',');
            _baseSound.Clear();
            foreach (var s in enumStr)
            {
                var keyValue = s.Split('=');
                _baseSound.Add(new EnumSound {key = keyValue[0], value = int.Parse(keyValue[1])});
            }
        }

        /// <summary>
        /// Rebuilds _baseSound in three steps: None first, then each old entry that is still a
        /// group, with its old number, then each new group numbered upward. Example: old None=-1,
        /// A=0, B=1 with groups [B, C] gives None=-1, B=1, C=2.
        /// </summary>
        private void AddMasterAudio(List<string> sounds)
        {
            // Taken before the list is cleared, so new sounds in this run start above every old
            // number, including numbers of removed sounds.
            int maxValue = FindMaxValue() + 1;
            var baseSoundCopy = new List<EnumSound>(_baseSound);
            _baseSound.Clear();
            _baseSound.Add(new EnumSound {key = "None", value = -1});
            foreach (var t in baseSoundCopy)
            {
                // Uses exact, case-sensitive name matching. Find returns null when no group has
                // this key.
                if (sounds.Find(s => s == t.key) != null)
                {
                    _baseSound.Add(new EnumSound {key = t.key, value = t.value});
                }
            }

            foreach (var s in sounds)
            {
                // Names already in the old list kept their number above and are skipped here.
                if (baseSoundCopy.Find(t => t.key == s) != null)
                {
                    continue;
                }

                _baseSound.Add(new EnumSound {key = s, value = maxValue});
                maxValue++;
            }
        }

        private string EnumBaseSound()
        {
            string[] res = new string[_baseSound.Count];
            for (int i = 0; i < _baseSound.Count; i++)
            {
                res[i] = $"{_baseSound[i].key}={_baseSound[i].value}";
            }

            // Uses ',\r\n' as the separator, which ParseContent strips on the next run.
            return string.Join(",\r\n", res);
        }

        private int FindMaxValue()
        {
            // Starts at the None value, so a list with only None, or an empty one, yields -1.
            int maxValue = -1;
            foreach (var sound in _baseSound)
            {
                if (sound.value > maxValue)
                {
                    maxValue = sound.value;
                }
            }

            return maxValue;
        }
    }

    /// <summary>
    /// One enum member, held as its name and integer value.
    /// </summary>
    [Serializable]
    public class EnumSound
    {
        [SerializeField]
        public string key;

        [SerializeField]
        public int value;
    }
}
