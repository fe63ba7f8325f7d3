/*
 * Builds a fixed table that pairs the numeric values of a set of image metadata tags with Japanese
 * display labels. CTagStrings holds one tag number and its value-to-label pairs. CTagStringList's
 * constructor creates one CTagStrings per tag, fills it with CIntString pairs and appends it to
 * List, so the whole table exists as soon as an instance is made. Groups and pairs stay in the
 * order they are added, and nothing here sorts, indexes or deduplicates them, so a reader of the
 * table has to match by tag and by value code.
 */
using DllShare;
using System;
using System.Collections.Generic;

namespace DllExifData
{
    /// <summary>
    /// Holds one tag and the labels for its values: Tag is fixed at construction, while TagStrings
    /// starts empty and is filled by the caller.
    /// </summary>
    public class CTagStrings
    {
        public readonly UInt16                  Tag;
        /// <summary>
        /// The readonly modifier fixes only the list reference, so entries can still be added or
        /// removed after construction.
        /// </summary>
        public readonly List<CIntString>       TagStrings = new List<CIntString>();

        /// <summary>
        /// An int constant argument converts to UInt16 implicitly only when it lies in 0 to 65535.
        /// </summary>
        public CTagStrings(UInt16 _Tag)
        {
            Tag = _Tag;
        }
    }

    /// <summary>
    /// Lookup table of all label groups, complete once the constructor returns.
    /// </summary>
    public class CTagStringList
    {
        /// <summary>
        /// As with TagStrings, only the reference is readonly, so the groups themselves stay open
        /// to change by any code holding the instance.
        /// </summary>
        public readonly List<CTagStrings> List = new List<CTagStrings>();

        /// <summary>
        /// Each block creates a fresh CTagStrings, adds its pairs, then appends it, so the order of
        /// the blocks is the order of List.
        /// </summary>
        public CTagStringList()
        {
            // One local is reused for every group, so each block must assign a new CTagStrings
            // before adding pairs; otherwise the pairs would land in the previous group, which is
            // already in List.
            CTagStrings Ts;

            // 圧縮
            Ts = new CTagStrings(TagID.Compression);
            // For Compression only codes 1 and 6 get labels, so a value such as 5 finds no entry
            // in this group.
            Ts.TagStrings.Add(new CIntString((UInt16)1, "非圧縮"));
            Ts.TagStrings.Add(new CIntString((UInt16)6, "JPEG圧縮"));
            // Appending after the pairs are added is not required, since List stores a reference
            // to the same object and later additions would still show.
            List.Add(Ts);

            // 構成物
            Ts = new CTagStrings(TagID.PhotometricInterpretation);
            Ts.TagStrings.Add(new CIntString((UInt16)2, "RGB"));
            Ts.TagStrings.Add(new CIntString((UInt16)6, "YCbCr"));
            List.Add(Ts);

            // 方向
            Ts = new CTagStrings(TagID.Orientation);
            // Orientation covers codes 1 to 8 with no gaps, so a code minus 1 equals its index
            // here, which does not hold for every group.
            Ts.TagStrings.Add(new CIntString((UInt16)1, "0行 上 / 0列 左"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "0行 上 / 0列 右"));
            Ts.TagStrings.Add(new CIntString((UInt16)3, "0行 下 / 0列 右"));
            Ts.TagStrings.Add(new CIntString((UInt16)4, "0行 下 / 0列 左"));
            Ts.TagStrings.Add(new CIntString((UInt16)5, "0行 左 / 0列 上"));
            Ts.TagStrings.Add(new CIntString((UInt16)6, "0行 右 / 0列 上"));
            Ts.TagStrings.Add(new CIntString((UInt16)7, "0行 右 / 0列 下"));
            Ts.TagStrings.Add(new CIntString((UInt16)8, "0行 左 / 0列 下"));
            List.Add(Ts);

            // 1ピクセルの画像
            Ts = new CTagStrings(TagID.PlanarConfiguration);
            Ts.TagStrings.Add(new CIntString((UInt16)1, "点順次フォーマット"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "面順次フォーマット"));
            List.Add(Ts);

            // 解像度単位（インチ、cm など）（bytes 296-297）
            Ts = new CTagStrings(TagID.ResolutionUnit);
            // Codes start at 2 here, so a ResolutionUnit value of 1 finds no label.
            Ts.TagStrings.Add(new CIntString((UInt16)2, "インチ"));
            Ts.TagStrings.Add(new CIntString((UInt16)3, "センチメートル"));
            List.Add(Ts);

            // 水平に並んだ2つの画像のサンプリングポイントの位置
            Ts = new CTagStrings(TagID.YCbCrPositioning);
            Ts.TagStrings.Add(new CIntString((UInt16)1, "中心"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "一致（co-sited）"));
            List.Add(Ts);

            // 露出プログラム
            Ts = new CTagStrings(TagID.ExposureProgram);
            // Unlike the groups above, this one starts at code 0, so a value of 0 is a labeled
            // case here rather than a missing one.
            Ts.TagStrings.Add(new CIntString((UInt16)0, "未定義"));
            Ts.TagStrings.Add(new CIntString((UInt16)1, "マニュアル"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "ノーマルプログラム"));
            Ts.TagStrings.Add(new CIntString((UInt16)3, "絞り優先"));
            Ts.TagStrings.Add(new CIntString((UInt16)4, "シャッター優先"));
            Ts.TagStrings.Add(new CIntString((UInt16)5, "creationプログラム"));
            Ts.TagStrings.Add(new CIntString((UInt16)6, "actionプログラム"));
            Ts.TagStrings.Add(new CIntString((UInt16)7, "ポートレイトモード"));
            Ts.TagStrings.Add(new CIntString((UInt16)8, "ランドスケープモード"));
            List.Add(Ts);

            // 感度種別
            Ts = new CTagStrings(34864);
            // This group's tag comes from the numeric literal 34864 rather than a TagID member; it
            // fits in UInt16, so the constructor accepts it without a cast.
            Ts.TagStrings.Add(new CIntString((UInt16)0, "不明"));
            Ts.TagStrings.Add(new CIntString((UInt16)1, "SOS"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "REI"));
            Ts.TagStrings.Add(new CIntString((UInt16)3, "ISO Speed"));
            Ts.TagStrings.Add(new CIntString((UInt16)4, "SOS/REI"));
            Ts.TagStrings.Add(new CIntString((UInt16)5, "SOS/ISO Speed"));
            Ts.TagStrings.Add(new CIntString((UInt16)6, "REI/ISO Speed"));
            Ts.TagStrings.Add(new CIntString((UInt16)7, "SOS/REI/ISO Speed"));
            List.Add(Ts);

            // 測光方式
            Ts = new CTagStrings(TagID.MeteringMode);
            Ts.TagStrings.Add(new CIntString((UInt16)0, "不明"));
            Ts.TagStrings.Add(new CIntString((UInt16)1, "平均"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "中央重点"));
            Ts.TagStrings.Add(new CIntString((UInt16)3, "スポット"));
            Ts.TagStrings.Add(new CIntString((UInt16)4, "マルチスポット"));
            Ts.TagStrings.Add(new CIntString((UInt16)5, "分割測光"));
            Ts.TagStrings.Add(new CIntString((UInt16)6, "部分測光"));
            List.Add(Ts);

            // 光源
            Ts = new CTagStrings(TagID.LightSource);
            // Light source codes jump from 4 to 9 and end at 24, so index and code diverge: index
            // 4 holds code 9, and a value of 5 has no label.
            Ts.TagStrings.Add(new CIntString((UInt16)0, "不明"));
            Ts.TagStrings.Add(new CIntString((UInt16)1, "昼光"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "蛍光灯"));
            Ts.TagStrings.Add(new CIntString((UInt16)3, "白熱灯"));
            Ts.TagStrings.Add(new CIntString((UInt16)4, "フラッシュ"));
            Ts.TagStrings.Add(new CIntString((UInt16)9, "晴天"));
            Ts.TagStrings.Add(new CIntString((UInt16)10, "曇天"));
            Ts.TagStrings.Add(new CIntString((UInt16)11, "日陰"));
            Ts.TagStrings.Add(new CIntString((UInt16)12, "昼光色蛍光灯"));
            Ts.TagStrings.Add(new CIntString((UInt16)13, "昼白色蛍光灯"));
            Ts.TagStrings.Add(new CIntString((UInt16)14, "白色蛍光灯"));
            Ts.TagStrings.Add(new CIntString((UInt16)15, "温白色蛍光灯"));
            Ts.TagStrings.Add(new CIntString((UInt16)16, "電球色蛍光灯"));
            Ts.TagStrings.Add(new CIntString((UInt16)17, "標準光 A"));
            Ts.TagStrings.Add(new CIntString((UInt16)18, "標準光 B"));
            Ts.TagStrings.Add(new CIntString((UInt16)19, "標準光 C"));
            Ts.TagStrings.Add(new CIntString((UInt16)20, "D55"));
            Ts.TagStrings.Add(new CIntString((UInt16)21, "D65"));
            Ts.TagStrings.Add(new CIntString((UInt16)22, "D75"));
            Ts.TagStrings.Add(new CIntString((UInt16)23, "D50"));
            Ts.TagStrings.Add(new CIntString((UInt16)24, "ISO studio tungsten"));
            List.Add(Ts);

            // RGBの解釈
            Ts = new CTagStrings(TagID.ColorSpace);
            Ts.TagStrings.Add(new CIntString((UInt16)1, "sRGB"));
            // 65535 is the largest UInt16, so the cast keeps it unchanged, and this group holds
            // only 1 and 65535 with nothing between.
            Ts.TagStrings.Add(new CIntString((UInt16)65535, "Uncalibrated"));
            List.Add(Ts);

            // カラーセンサ
            Ts = new CTagStrings(TagID.SensingMethod);
            Ts.TagStrings.Add(new CIntString((UInt16)1, "未定義"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "単板カラーセンサ"));
            Ts.TagStrings.Add(new CIntString((UInt16)3, "2板カラーセンサ"));
            Ts.TagStrings.Add(new CIntString((UInt16)4, "3板カラーセンサ"));
            Ts.TagStrings.Add(new CIntString((UInt16)5, "色順次カラーセンサ"));
            // Code 6 is skipped, so this group has seven entries for codes 1 to 8.
            Ts.TagStrings.Add(new CIntString((UInt16)7, "3線リニアセンサ"));
            Ts.TagStrings.Add(new CIntString((UInt16)8, "色順次リニアセンサ"));
            List.Add(Ts);

            // 画像の入力システム
            Ts = new CTagStrings(TagID.FileSource);
            Ts.TagStrings.Add(new CIntString((UInt16)0, "その他"));
            Ts.TagStrings.Add(new CIntString((UInt16)1, "透過型スキャナ"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "反射型スキャナ"));
            Ts.TagStrings.Add(new CIntString((UInt16)3, "DSC"));
            List.Add(Ts);

            // シーンの種別タグ
            Ts = new CTagStrings(TagID.SceneType);
            // Only one code is listed for this tag, so every other value is unlabeled.
            Ts.TagStrings.Add(new CIntString((UInt16)1, "直接撮影された画像"));
            List.Add(Ts);

            // 画像の処理法
            Ts = new CTagStrings(TagID.CustomRendered);
            Ts.TagStrings.Add(new CIntString((UInt16)0, "通常処理"));
            Ts.TagStrings.Add(new CIntString((UInt16)1, "特殊処理"));
            List.Add(Ts);

            // 露出に関する設定指定
            Ts = new CTagStrings(TagID.ExposureMode);
            Ts.TagStrings.Add(new CIntString((UInt16)0, "露出自動"));
            Ts.TagStrings.Add(new CIntString((UInt16)1, "露出マニュアル"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "オートブラケット"));
            List.Add(Ts);

            // ホワイトバランスの設定指定
            Ts = new CTagStrings(TagID.WhiteBalance);
            Ts.TagStrings.Add(new CIntString((UInt16)0, "ホワイトバランス自動"));
            Ts.TagStrings.Add(new CIntString((UInt16)1, "ホワイトバランスマニュアル"));
            List.Add(Ts);

            // シーンキャプチャ設定指定
            Ts = new CTagStrings(TagID.SceneCaptureType);
            Ts.TagStrings.Add(new CIntString((UInt16)0, "標準"));
            Ts.TagStrings.Add(new CIntString((UInt16)1, "風景"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "人物"));
            Ts.TagStrings.Add(new CIntString((UInt16)3, "夜景"));
            List.Add(Ts);

            // ゲイン制御
            Ts = new CTagStrings(41991);
            // Like the 34864 group, this tag is the literal 41991 rather than a TagID member, and
            // it also fits in UInt16.
            Ts.TagStrings.Add(new CIntString((UInt16)0, "無し"));
            Ts.TagStrings.Add(new CIntString((UInt16)1, "弱い増感"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "強い増感"));
            Ts.TagStrings.Add(new CIntString((UInt16)3, "弱い減感"));
            Ts.TagStrings.Add(new CIntString((UInt16)4, "強い減感"));
            List.Add(Ts);

            // 画像のコントラスト
            Ts = new CTagStrings(TagID.Contrast);
            // Contrast, Saturation and Sharpness all use codes 0 to 2 and share the label for 0,
            // but codes 1 and 2 read differently depending on the tag they are found under.
            Ts.TagStrings.Add(new CIntString((UInt16)0, "標準"));
            Ts.TagStrings.Add(new CIntString((UInt16)1, "軟調"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "硬調"));
            List.Add(Ts);

            // 画像の色の飽和
            Ts = new CTagStrings(TagID.Saturation);
            Ts.TagStrings.Add(new CIntString((UInt16)0, "標準"));
            Ts.TagStrings.Add(new CIntString((UInt16)1, "低彩度"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "高彩度"));
            List.Add(Ts);

            // 画像のシャープネス
            Ts = new CTagStrings(TagID.Sharpness);
            Ts.TagStrings.Add(new CIntString((UInt16)0, "標準"));
            Ts.TagStrings.Add(new CIntString((UInt16)1, "弱い"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "強い"));
            List.Add(Ts);

            // 被写体までの距離範囲
            Ts = new CTagStrings(TagID.SubjectDistanceRrange);
            Ts.TagStrings.Add(new CIntString((UInt16)0, "不明"));
            Ts.TagStrings.Add(new CIntString((UInt16)1, "マクロ"));
            Ts.TagStrings.Add(new CIntString((UInt16)2, "近景"));
            Ts.TagStrings.Add(new CIntString((UInt16)3, "遠景"));
            // This final append leaves List with 23 groups, the last being the subject distance
            // range.
            List.Add(Ts);
        }
    }
}
