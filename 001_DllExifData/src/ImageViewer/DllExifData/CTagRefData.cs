/*
 * Holds one tag number and its name, with a list of number-to-text pairs that turn that tag's
 * values into readable strings.
 */
using System;
using System.Collections.Generic;
using DllShare;

namespace DllExifData {
    /// <summary>
    /// タグ名と、タグの値に対する文字列リスト
    /// </summary>
    public class CTagRefData {
        public UInt16 Tag;
        public string Name;
        public List<CUShortString> TagStrings = new List<CUShortString>();

        public CTagRefData(UInt16 _Tag, string _Name) {
            Tag = _Tag;
            Name = _Name;
        }
    }
}
