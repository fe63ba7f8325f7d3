/*
 * Holds one DateTime value and three public flags named for tags 306, 36867 and 36868.
 */
using System;

namespace DllExifData {
    public class CDateChgMode {
        public DateTime DateTime;
        public bool ChgReqTag306;
        public bool ChgReqTag36867;
        public bool ChgReqTag36868;
    }
}
