/*
 * Declares string key names for list view item parameters and an enumeration of the fields a
 * search can target.
 */
using System;

namespace ListViewCALRALIXControl
{
    /// <summary>
    /// リストビュー項目の名称
    /// </summary>
    public static class ListViewCALRALIXConst
    {
        /// <summary>
        /// Each value spells its constant's own suffix, except PARAM_TAG, whose value is lowercase.
        /// </summary>
        public const string PARAM_PATH = "Path";
        public const string PARAM_FILENAME = "FileName";
        public const string PARAM_TYPE = "Type";
        public const string PARAM_TYPE_SUB = "TypeSub";
        public const string PARAM_ISOUTPUT = "IsOutput";
        public const string PARAM_IS_RESIST_NUM = "IsResistNum";
        public const string PARAM_UID = "UID";
        public const string PARAM_PUID = "PUID";
        public const string PARAM_IMAGESCALE = "ImageScale";
        public const string PARAM_IMAGEROTATE = "ImageRotate";
        public const string PARAM_POSITION = "Position";
        public const string PARAM_TAG = "tag";
    }
    /// <summary>
    /// No explicit values are given, so members count up from 0 in declaration order. ALL is
    /// therefore the default value, and reordering the members changes the integer values of later
    /// ones.
    /// </summary>
    public enum SEARCH_TARGET
    {
        ALL,
        DATE,
        AMOUNT,
        COMPANY,
        SUMMARY,
        DEBIT_ACCOUNT,
        DEBIT_SUBACCOUNT,
        DEBIT_DEPARTMENT,
        DEBIT_CTAX,
        CREDIT_ACCOUNT,
        CREDIT_SUBACCOUNT,
        CREDIT_DEPARTMENT,
        CREDIT_CTAX,
    }
}
