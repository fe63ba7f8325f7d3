/*
 * Maps Exif tag numbers to display names and, for coded values, to display strings, using one
 * static table of CTagRefData entries that GetAllTagDataList builds once when the class is first
 * used. GetName and both GetTagStrings overloads read that shared List with a linear Find on Tag,
 * so the first entry with a given number wins. Value-to-text lookup matches a stored CUShortString
 * by its No, except for tag 37385, whose value is a bit field decoded by GetTag37385String instead
 * of the table. Unknown tags get a fixed placeholder name but a null value string or list, so
 * callers must check for null.
 */
using System;
using System.Collections.Generic;
using DllShare;

namespace DllExifData {
    /// <summary>
    /// Tag値から、タグ名と値に対する文字列を取得する機能を提供する。
    /// </summary>
    public class CTagString {
        /// <summary>
        /// 取得したタグデータリスト
        /// </summary>
        public static readonly List<CTagRefData> List = GetAllTagDataList();

        /// <summary>
        /// Tag名
        /// </summary>
        /// <param name="Tag"></param>
        /// <returns></returns>
        static public string GetName(UInt16 Tag) {
            // Linear search over the whole table on every call; if a tag number were ever added
            // twice, only its first entry could be found.
            CTagRefData crd = List.Find(x => x.Tag == Tag);
            if( crd != null ) {
                return crd.Name;
            } else {
                // Unlike the GetTagStrings overloads, this never returns null: any number absent
                // from the table, such as 11 or 300, gets this fixed placeholder name.
                return "* 未定義のタグ *";
            }
        }

        /// <summary>
        /// タグに対する全文字列リストを返す
        /// </summary>
        /// <param name="Tag"></param>
        /// <returns></returns>
        static public List<CUShortString> GetTagStrings(UInt16 Tag) {
            CTagRefData crd = List.Find(x => x.Tag == Tag);
            if( crd != null ) {
                // An entry with no value strings is treated like a missing tag, so the result is
                // either a non-empty list or null, never an empty list; 37385 and 306, for
                // example, both return null.
                if( crd.TagStrings.Count > 0 ) {
                    // Returns the table's own list instance rather than a copy, so a caller that
                    // adds or removes items changes what every later lookup for this tag sees.
                    return crd.TagStrings;
                }
            }
            return null;
        }

        /// <summary>
        /// Tagのoffsetから文字列を返す。
        /// </summary>
        /// <param name="Tag"></param>
        /// <param name="Offset"></param>
        /// <returns></returns>
        static public string GetTagStrings(UInt16 Tag, UInt32 Offset) {
            // Tag 37385 のフラッシュの場合
            if( Tag == 37385 ) {
                // Flash values are bit fields rather than single codes, so they are decoded bit by
                // bit instead of looked up; the table entry for 37385 carries only its name.
                return GetTag37385String(Offset);
            } else {
                // Tag 37385以外の場合
                CTagRefData crd = List.Find(x => x.Tag == Tag);
                if( crd != null ) {
                    // Matches the raw value against each stored No; for tag 274 an Offset of 6
                    // finds the sixth orientation string, while a value with no stored string,
                    // such as 9, falls through to null.
                    CUShortString custs = crd.TagStrings.Find(x => x.No == Offset);
                    if( custs != null ) {
                        return custs.St;
                    }
                }
            }
            // Reached for an unknown tag, a tag with no value strings, or a value with no matching
            // No; callers get null, not an empty string.
            return null;
        }


        /// <summary>
        /// フラッシュタグ（tag=37385）の場合のみ呼ばれる
        /// </summary>
        /// <param name="Offset"></param>
        /// <returns></returns>
        static private string GetTag37385String(UInt32 Offset) {
            // Only returned after one of the cases below assigns it, because every other path
            // returns directly.
            String str = "";
            // Bit 32 overrides every other bit, so 32, 33 and 127 all return this same string and
            // nothing else is examined.
            if( (Offset & 32) == 32 ) {
                return "ストロボ機能無し";
            }

            // Mask 25 keeps bits 16, 8 and 1; of its eight possible results, 0, 1, 9, 16, 24 and
            // 25 have strings, while 8 and 17 go to the default.
            switch( Offset & 25 ) {
                // Cases 25, 9 and 1 only set str and break, which lets the suffix checks after the
                // switch append to it.
                case 25:
                    str = "自動/発光";
                    break; // 11001
                case 24:
                    // Cases 24, 16 and 0 return at once, so no red-eye or return-light suffix is
                    // ever added for them; 88 (64+24) gives the same text as 24.
                    return "自動/非発光"; // 11000
                case 16:
                    return "強制非発光"; // 10000
                case 9:
                    str = "強制発光";
                    break; // 01001
                case 1:
                    str = "発光";
                    break; // 00001
                case 0:
                    return "非発光"; // 00000
                default:
                    // Masked values 8 and 17 have no string here; the whole Offset, not just the
                    // masked bits, is passed to CFunction.ObjectToString, so 10 (masks to 8) is
                    // rendered from 10 itself.
                    return CFunction.ObjectToString(Offset);
            }
            // Bit 64 adds the red-eye suffix; only reached for masked values 25, 9 and 1.
            if( (Offset & 64) == 64 ) {
                str = str + "/赤目軽減";
            }
            // Bits 4 and 2 select the return-light suffix. Worked example: 89 is 64+16+8+1, so it
            // masks to 25, gains the red-eye suffix, and since 89 & 6 is 0 it ends with the
            // no-return suffix.
            if( (Offset & 6) == 6 ) {
                str = str + "/リターン検出";
            } else if( (Offset & 6) == 4 ) {
                str = str + "/リターン未検出";
            } else if( (Offset & 6) == 0 ) {
                // A result of 2 matches none of these branches, so 3 (2+1) returns just the case-1
                // string with no return-light suffix.
                str = str + "/リターン無し";
            }
            return str;
        }


        /// <summary>
        /// ここにタグの名称を記す。
        /// </summary>
        /// <returns></returns>
        static private List<CTagRefData> GetAllTagDataList() {
            // Builds the table in ascending tag order; order does not affect lookups as long as
            // each number appears once, because Find stops at the first match.
            List<CTagRefData> lst = new List<CTagRefData>();
            // Tag 0以降
            lst.Add(new CTagRefData(0, "GPSタグのバージョン"));
            // Tags 0 to 29 share this one list with tags from 256 upward; lookups take only a
            // number and no IFD, so each number must stay unique across the whole table, which
            // holds for the entries here.
            lst.Add(new CTagRefData(1, "北緯or南緯"));
            lst.Add(new CTagRefData(2, "緯度"));
            lst.Add(new CTagRefData(3, "東経or西経"));
            lst.Add(new CTagRefData(4, "経度"));
            lst.Add(new CTagRefData(5, "高度の基準"));
            lst.Add(new CTagRefData(6, "高度"));
            lst.Add(new CTagRefData(7, "GPS時間"));
            lst.Add(new CTagRefData(8, "即位に使った衛星番号"));
            lst.Add(new CTagRefData(9, "GPS受信機の状態"));
            lst.Add(new CTagRefData(10, "GPSの即位方法"));
            lst.Add(new CTagRefData(18, "測位に用いた地図データ"));
            lst.Add(new CTagRefData(29, "GPS日付"));
            // Tag 256以降
            lst.Add(new CTagRefData(256, "画像の幅"));
            lst.Add(new CTagRefData(257, "画像の高さ"));
            lst.Add(new CTagRefData(258, "画像のビットの深さ"));
            {
                // 259
                CTagRefData crd = new CTagRefData(259, "圧縮の種類");
                // Entries with value strings are built in their own block so each can reuse the
                // name crd; they are filled before lst.Add, which relies on the CTagRefData
                // constructor supplying a non-null TagStrings list.
                crd.TagStrings.Add(new CUShortString(1, "非圧縮"));
                crd.TagStrings.Add(new CUShortString(6, "JPEG圧縮"));
                lst.Add(crd);
            }
            {
                CTagRefData crd = new CTagRefData(262, "画素構成");
                crd.TagStrings.Add(new CUShortString(2, "RGB"));
                crd.TagStrings.Add(new CUShortString(6, "YCbCr"));
                lst.Add(crd); // 262
            }
            lst.Add(new CTagRefData(270, "画像タイトル"));
            lst.Add(new CTagRefData(271, "メーカ"));
            lst.Add(new CTagRefData(272, "モデル"));
            lst.Add(new CTagRefData(273, "ストリップのバイトオフセット"));
            {
                CTagRefData crd = new CTagRefData(274, "画像方向");
                crd.TagStrings.Add(new CUShortString(1, "0行 上 / 0列 左"));
                crd.TagStrings.Add(new CUShortString(2, "0行 上 / 0列 右"));
                crd.TagStrings.Add(new CUShortString(3, "0行 下 / 0列 右"));
                crd.TagStrings.Add(new CUShortString(4, "0行 下 / 0列 左"));
                crd.TagStrings.Add(new CUShortString(5, "0行 左 / 0列 上"));
                crd.TagStrings.Add(new CUShortString(6, "0行 右 / 0列 上"));
                crd.TagStrings.Add(new CUShortString(7, "0行 右 / 0列 下"));
                crd.TagStrings.Add(new CUShortString(8, "0行 左 / 0列 下"));
                lst.Add(crd); // 274
            }
            lst.Add(new CTagRefData(277, "コンポーネント数"));
            lst.Add(new CTagRefData(278, "1ストリップ当たりの行の数"));
            lst.Add(new CTagRefData(279, "ストリップ総バイト数"));
            lst.Add(new CTagRefData(282, "画像の幅の解像度"));
            lst.Add(new CTagRefData(283, "画像の高さの解像度"));
            {
                CTagRefData crd = new CTagRefData(284, "画像データの並び");
                crd.TagStrings.Add(new CUShortString(1, "点順次フォーマット"));
                crd.TagStrings.Add(new CUShortString(2, "面順次フォーマット"));
                lst.Add(crd); // 284
            }
            {
                CTagRefData crd = new CTagRefData(296, "画像の幅と高さの解像度の単位");
                crd.TagStrings.Add(new CUShortString(2, "インチ"));
                crd.TagStrings.Add(new CUShortString(3, "センチメートル"));
                lst.Add(crd); // 296
            }
            lst.Add(new CTagRefData(301, "再生階調カーブ特性"));
            lst.Add(new CTagRefData(305, "使用したソフトウェア"));
            lst.Add(new CTagRefData(306, "ファイル変更日時"));
            lst.Add(new CTagRefData(315, "撮影者名"));
            lst.Add(new CTagRefData(318, "参照白色点の色度座標値"));
            lst.Add(new CTagRefData(319, "原色の色度座標値"));
            lst.Add(new CTagRefData(513, "JPEGサムネイルのSOIへのオフセット"));
            lst.Add(new CTagRefData(514, "JPEGサムネイルデータのサイズ（バイト）"));
            lst.Add(new CTagRefData(529, "色変換マトリクス係数"));
            // Tag 530 has the same display name as 262; names are not keys, so this only affects
            // what GetName shows.
            lst.Add(new CTagRefData(530, "画素構成"));
            {
                CTagRefData crd = new CTagRefData(531, "画素の位置構成");
                crd.TagStrings.Add(new CUShortString(1, "中心"));
                crd.TagStrings.Add(new CUShortString(2, "一致（co-sited）"));
                lst.Add(crd); // 531
            }
            lst.Add(new CTagRefData(532, "参照黒色点値と参照白色点値"));
            lst.Add(new CTagRefData(33432, "著作権表示"));
            lst.Add(new CTagRefData(33434, "露出時間"));
            lst.Add(new CTagRefData(33437, "Fナンバー"));
            lst.Add(new CTagRefData(34665, "Exif IFDへのポインタ"));
            {
                CTagRefData crd = new CTagRefData(34850, "露出プログラム");
                crd.TagStrings.Add(new CUShortString(0, "未定義"));
                crd.TagStrings.Add(new CUShortString(1, "マニュアル"));
                crd.TagStrings.Add(new CUShortString(2, "ノーマルプログラム"));
                crd.TagStrings.Add(new CUShortString(3, "絞り優先"));
                crd.TagStrings.Add(new CUShortString(4, "シャッター優先"));
                crd.TagStrings.Add(new CUShortString(5, "creationプログラム"));
                crd.TagStrings.Add(new CUShortString(6, "actionプログラム"));
                crd.TagStrings.Add(new CUShortString(7, "ポートレイトモード"));
                crd.TagStrings.Add(new CUShortString(8, "ランドスケープモード"));
                lst.Add(crd); // 34850
            }
            lst.Add(new CTagRefData(34852, "スペクトル感度"));
            lst.Add(new CTagRefData(34853, "Gps IFDへのポインタ"));
            lst.Add(new CTagRefData(34855, "撮影感度"));
            lst.Add(new CTagRefData(34856, "光電変換関数"));
            {
                CTagRefData crd = new CTagRefData(34864, "感度種別");
                crd.TagStrings.Add(new CUShortString(0, "不明"));
                crd.TagStrings.Add(new CUShortString(1, "SOS"));
                crd.TagStrings.Add(new CUShortString(2, "REI"));
                crd.TagStrings.Add(new CUShortString(3, "ISO Speed"));
                crd.TagStrings.Add(new CUShortString(4, "SOS/REI"));
                crd.TagStrings.Add(new CUShortString(5, "SOS/ISO Speed"));
                crd.TagStrings.Add(new CUShortString(6, "REI/ISO Speed"));
                crd.TagStrings.Add(new CUShortString(7, "SOS/REI/ISO Speed"));
                lst.Add(crd); // 34864
            }
            lst.Add(new CTagRefData(34865, "標準出力感度"));
            lst.Add(new CTagRefData(34866, "推奨露光指数"));
            lst.Add(new CTagRefData(34867, "ISOスピード"));
            lst.Add(new CTagRefData(34868, "ISOスピードラチチュードyyy"));
            lst.Add(new CTagRefData(34869, "ISOスピードラチチュードzzz"));
            lst.Add(new CTagRefData(36864, "Exifバージョン"));
            lst.Add(new CTagRefData(36867, "原画像データの生成日時"));
            lst.Add(new CTagRefData(36868, "ディジタルデータの作成日時"));
            lst.Add(new CTagRefData(37121, "各コンポーネントの意味"));
            lst.Add(new CTagRefData(37122, "画像圧縮モード"));
            lst.Add(new CTagRefData(37377, "シャッタースピード"));
            lst.Add(new CTagRefData(37378, "絞り値"));
            lst.Add(new CTagRefData(37379, "輝度値"));
            lst.Add(new CTagRefData(37380, "露光補正値"));
            lst.Add(new CTagRefData(37381, "レンズ最小F値"));
            lst.Add(new CTagRefData(37382, "被写体距離"));
            {
                CTagRefData crd = new CTagRefData(37383, "露光方式");
                crd.TagStrings.Add(new CUShortString(0, "不明"));
                crd.TagStrings.Add(new CUShortString(1, "平均"));
                crd.TagStrings.Add(new CUShortString(2, "中央重点"));
                crd.TagStrings.Add(new CUShortString(3, "スポット"));
                crd.TagStrings.Add(new CUShortString(4, "マルチスポット"));
                crd.TagStrings.Add(new CUShortString(5, "分割測光"));
                crd.TagStrings.Add(new CUShortString(6, "部分測光"));
                lst.Add(crd); // 37383
            }
            {
                CTagRefData crd = new CTagRefData(37384, "光源");
                crd.TagStrings.Add(new CUShortString(0, "不明"));
                crd.TagStrings.Add(new CUShortString(1, "昼光"));
                crd.TagStrings.Add(new CUShortString(2, "蛍光灯"));
                crd.TagStrings.Add(new CUShortString(3, "白熱灯"));
                crd.TagStrings.Add(new CUShortString(4, "フラッシュ"));
                // Codes 5 to 8 have no entries, so those light-source values get null from the
                // two-argument GetTagStrings.
                crd.TagStrings.Add(new CUShortString(9, "晴天"));
                crd.TagStrings.Add(new CUShortString(10, "曇天"));
                crd.TagStrings.Add(new CUShortString(11, "日陰"));
                crd.TagStrings.Add(new CUShortString(12, "昼光色蛍光灯"));
                crd.TagStrings.Add(new CUShortString(13, "昼白色蛍光灯"));
                crd.TagStrings.Add(new CUShortString(14, "白色蛍光灯"));
                crd.TagStrings.Add(new CUShortString(15, "温白色蛍光灯"));
                crd.TagStrings.Add(new CUShortString(16, "電球色蛍光灯"));
                crd.TagStrings.Add(new CUShortString(17, "標準光 A"));
                crd.TagStrings.Add(new CUShortString(18, "標準光 B"));
                crd.TagStrings.Add(new CUShortString(19, "標準光 C"));
                crd.TagStrings.Add(new CUShortString(20, "D55"));
                crd.TagStrings.Add(new CUShortString(21, "D65"));
                crd.TagStrings.Add(new CUShortString(22, "D75"));
                crd.TagStrings.Add(new CUShortString(23, "D50"));
                crd.TagStrings.Add(new CUShortString(24, "ISO studio tungsten"));
                lst.Add(crd); // 37384
            }
            // Registered with a name only; its values are decoded through the 37385 branch of
            // GetTagStrings, and the single-argument GetTagStrings returns null for it.
            lst.Add(new CTagRefData(37385, "フラッシュ"));
            lst.Add(new CTagRefData(37386, "レンズ焦点距離"));
            lst.Add(new CTagRefData(37396, "被写体領域"));
            lst.Add(new CTagRefData(37500, "メーカノート"));
            lst.Add(new CTagRefData(37510, "ユーザコメント"));
            lst.Add(new CTagRefData(37520, "DateTimeのサブセット"));
            lst.Add(new CTagRefData(37521, "DateTimeOriginalのサブセット"));
            lst.Add(new CTagRefData(37522, "DateTimeDigitizedのサブセット"));
            lst.Add(new CTagRefData(40960, "対応フラッシュビックスバージョン"));
            {
                CTagRefData crd = new CTagRefData(40961, "色空間情報");
                crd.TagStrings.Add(new CUShortString(1, "sRGB"));
                // 65535 is the largest UInt16 value; it is stored as a No like any other code and
                // matched exactly.
                crd.TagStrings.Add(new CUShortString(65535, "Uncalibrated"));
                lst.Add(crd); // 40961
            }
            lst.Add(new CTagRefData(40962, "実効画像幅"));
            lst.Add(new CTagRefData(40963, "実効画像高さ"));
            lst.Add(new CTagRefData(40964, "関連音声ファイル"));
            lst.Add(new CTagRefData(40965, "互換性IFDへのポインタ"));
            lst.Add(new CTagRefData(41483, "フラッシュ強度"));
            lst.Add(new CTagRefData(41484, "空間周波数応答"));
            lst.Add(new CTagRefData(41486, "焦点面の幅の解像度"));
            lst.Add(new CTagRefData(41487, "焦点面の高さの解像度"));
            lst.Add(new CTagRefData(41488, "焦点面解像度単位"));
            lst.Add(new CTagRefData(41492, "被写体位置"));
            lst.Add(new CTagRefData(41493, "露出インデックス"));
            {
                CTagRefData crd = new CTagRefData(41495, "センサー方式");
                // Codes need not be contiguous: 6 has no entry here, so an Offset of 6 for this
                // tag returns null.
                crd.TagStrings.Add(new CUShortString(1, "未定義"));
                crd.TagStrings.Add(new CUShortString(2, "単板カラーセンサ"));
                crd.TagStrings.Add(new CUShortString(3, "2板カラーセンサ"));
                crd.TagStrings.Add(new CUShortString(4, "3板カラーセンサ"));
                crd.TagStrings.Add(new CUShortString(5, "色順次カラーセンサ"));
                crd.TagStrings.Add(new CUShortString(7, "3線リニアセンサ"));
                crd.TagStrings.Add(new CUShortString(8, "色順次リニアセンサ"));
                lst.Add(crd); // 41495
            }
            {
                CTagRefData crd = new CTagRefData(41728, "ファイルソース");
                crd.TagStrings.Add(new CUShortString(0, "その他"));
                crd.TagStrings.Add(new CUShortString(1, "透過型スキャナ"));
                crd.TagStrings.Add(new CUShortString(2, "反射型スキャナ"));
                crd.TagStrings.Add(new CUShortString(3, "DSC"));
                lst.Add(crd); // 41728
            }
            {
                CTagRefData crd = new CTagRefData(41729, "シーンタイプ");
                // Only code 1 has a string; any other value of 41729 gets null.
                crd.TagStrings.Add(new CUShortString(1, "直接撮影された画像"));
                lst.Add(crd); // 41729
            }
            lst.Add(new CTagRefData(41730, "CFAパターン"));
            {
                CTagRefData crd = new CTagRefData(41985, "個別画像処理");
                crd.TagStrings.Add(new CUShortString(0, "通常処理"));
                crd.TagStrings.Add(new CUShortString(1, "特殊処理"));
                lst.Add(crd); // 41985
            }
            {
                CTagRefData crd = new CTagRefData(41986, "露出モード");
                crd.TagStrings.Add(new CUShortString(0, "露出自動"));
                crd.TagStrings.Add(new CUShortString(1, "露出マニュアル"));
                crd.TagStrings.Add(new CUShortString(2, "オートブラケット"));
                lst.Add(crd); // 41986
            }
            {
                CTagRefData crd = new CTagRefData(41987, "ホワイトバランス");
                crd.TagStrings.Add(new CUShortString(0, "ホワイトバランス自動"));
                crd.TagStrings.Add(new CUShortString(1, "ホワイトバランスマニュアル"));
                lst.Add(crd); // 41987
            }
            lst.Add(new CTagRefData(41988, "ディジタルズーム倍率"));
            lst.Add(new CTagRefData(41989, "35mm換算レンズ焦点距離"));
            {
                CTagRefData crd = new CTagRefData(41990, "撮影シーンタイプ");
                crd.TagStrings.Add(new CUShortString(0, "標準"));
                crd.TagStrings.Add(new CUShortString(1, "風景"));
                crd.TagStrings.Add(new CUShortString(2, "人物"));
                crd.TagStrings.Add(new CUShortString(3, "夜景"));
                lst.Add(crd); // 41990
            }
            {
                CTagRefData crd = new CTagRefData(41991, "ゲイン制御");
                crd.TagStrings.Add(new CUShortString(0, "無し"));
                crd.TagStrings.Add(new CUShortString(1, "弱い増感"));
                crd.TagStrings.Add(new CUShortString(2, "強い増感"));
                crd.TagStrings.Add(new CUShortString(3, "弱い減感"));
                crd.TagStrings.Add(new CUShortString(4, "強い減感"));
                lst.Add(crd); // 41991
            }
            {
                CTagRefData crd = new CTagRefData(41992, "撮影コントラスト");
                crd.TagStrings.Add(new CUShortString(0, "標準"));
                crd.TagStrings.Add(new CUShortString(1, "軟調"));
                crd.TagStrings.Add(new CUShortString(2, "硬調"));
                lst.Add(crd); // 41992
            }
            {
                CTagRefData crd = new CTagRefData(41993, "撮影彩度");
                crd.TagStrings.Add(new CUShortString(0, "標準"));
                crd.TagStrings.Add(new CUShortString(1, "低彩度"));
                crd.TagStrings.Add(new CUShortString(2, "高彩度"));
                lst.Add(crd); // 41993
            }
            {
                CTagRefData crd = new CTagRefData(41994, "撮影シャープネス");
                crd.TagStrings.Add(new CUShortString(0, "標準"));
                crd.TagStrings.Add(new CUShortString(1, "弱い"));
                crd.TagStrings.Add(new CUShortString(2, "強い"));
                lst.Add(crd); // 41994
            }
            {
                CTagRefData crd = new CTagRefData(41996, "被写体距離レンジ");
                crd.TagStrings.Add(new CUShortString(0, "不明"));
                crd.TagStrings.Add(new CUShortString(1, "マクロ"));
                crd.TagStrings.Add(new CUShortString(2, "近景"));
                crd.TagStrings.Add(new CUShortString(3, "遠景"));
                lst.Add(crd); // 41996
            }
            lst.Add(new CTagRefData(42016, "画像ユニークID"));
            lst.Add(new CTagRefData(42032, "カメラ所有者名"));
            lst.Add(new CTagRefData(42033, "カメラシリアル番号"));
            lst.Add(new CTagRefData(42034, "レンズ仕様情報"));
            lst.Add(new CTagRefData(42035, "レンズのメーカ名"));
            lst.Add(new CTagRefData(42036, "レンズのモデル名"));
            lst.Add(new CTagRefData(42037, "レンズシリアル番号"));
            lst.Add(new CTagRefData(42240, "再生ガンマ"));
            lst.Add(new CTagRefData(50708, "カメラ機種名"));
            // The returned list becomes the shared List field, set once by the static field
            // initializer before any of the lookups above run.
            return lst;
        }
    }
}
