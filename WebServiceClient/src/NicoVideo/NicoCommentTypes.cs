/*
 * Defines the option enums for comment-thread and related-video requests: which thread kinds to
 * fetch, sort keys paired with ascending or descending order, and a locale selector.
 */
using System;

namespace WebServiceClient.NicoVideo
{
    [Flags]
    public enum NicoThreadType
    {
        None = 0x00,

        Fork = 0x01,
        Comment = 0x02,
        Optional = 0x04,
        NicoScript = 0x08,

        /// <summary>
        /// All is 0x01 | 0x02 | 0x04 | 0x08 = 0x0F. Asking for every kind except forks is All &amp;
        /// ~Fork = 0x0E.
        /// </summary>
        All = Fork | Comment | Optional | NicoScript,
    }
    public enum NicoRelationSort
    {
        Relation, Views, Comments, Mylists, FirstRetrieve
    }
    public enum NicoRelationOrder
    {
        Asc, Desc
    }
    public enum NicoCommentSort
    {
        NoAsc, NoDesc, PositonAsc, PositonDesc, DateAsc, DateDesc
    }
    public enum NicoButtonSort
    {
        NoAsc, NoDesc, CountAsc, CountDesc
    }
    public enum LocaleCode : uint
    {
        /// <summary>日本語圏</summary>
        Japan = 0,
        /// <summary>中国語圏</summary>
        Taiwan = 1,
        /// <summary>スペイン語圏</summary>
        Spanien = 2,
        /// <summary>ドイツ語圏</summary>
        Germany = 3,
    }
}
