/*
 * Defines property attributes that attach a message ID and a check to command properties.
 * ValidateUtil.ValidateParameter finds them by reflection and returns that ID as the error code
 * when the check fails. The base class stores only the message ID. Each derived class adds the
 * bounds or pattern that its check reads.
 */
using System;

namespace DeviceControl.Common.Validate
{
    /// <summary>
    /// バリデータ基本属性
    /// </summary>
    static class ValidateAttribute
    {
        /// <summary>
        /// バリデータ属性基本クラス
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
        internal class CommonValidateAttribute : Attribute
        {
            /// <summary>
            /// バリデータ属性基本クラス
            /// </summary>
            public CommonValidateAttribute(string messageId)
            {
                m_MessageId = messageId;
            }

            /// <summary>
            /// メッセージID
            /// </summary>
            private string m_MessageId;
            /// <summary>
            /// ValidateUtil copies this into the error response's error_code when this attribute's
            /// check fails.
            /// </summary>
            public string MessageId
            {
                get { return m_MessageId; }
            }
        }

        /// <summary>
        /// 数値レンジ属性
        /// </summary>
        internal class NumberRangeAttribute : CommonValidateAttribute
        {
            /// <summary>
            /// The bounds are boxed. ValidateUtil unboxes them to the property value's own type, so
            /// they must be given as that exact type, for example 10L for a long property, or
            /// unboxing throws InvalidCastException.
            /// </summary>
            public NumberRangeAttribute(string messageId, object min, object max)
                : base(messageId)
            {
                m_Min = min;
                m_Max = max;
            }

            private object m_Min;
            public object Min
            {
                get { return m_Min; }
            }

            private object m_Max;
            public object Max
            {
                get { return m_Max; }
            }
        }

        /// <summary>
        /// Not空
        /// </summary>
        [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
        internal class NotBlankAttribute : CommonValidateAttribute
        {
            /// <summary>
            /// Fails only for a null value or the exact string ""; a whitespace-only string passes.
            /// </summary>
            public NotBlankAttribute(string messageId)
                :base(messageId)
            { }
        }

        /// <summary>
        /// 文字列レンジ属性
        /// </summary>
        internal class StringLengthAttribute : CommonValidateAttribute
        {
            /// <summary>
            /// Both bounds are inclusive lengths in UTF-16 characters.
            /// </summary>
            public StringLengthAttribute(string messageId, int min, int max)
                : base(messageId)
            {
                m_Min = min;
                m_Max = max;
            }

            private int m_Min;
            public int Min
            {
                get { return m_Min; }
            }

            private int m_Max;
            public int Max
            {
                get { return m_Max; }
            }
        }

        /// <summary>
        /// 文字列正規表現属性
        /// </summary>
        internal class StringRegexAttribute : CommonValidateAttribute
        {
            /// <summary>
            /// ValidateUtil uses Regex.IsMatch, which succeeds if any part of the value matches, so
            /// the pattern needs ^ and $ to constrain the whole string.
            /// </summary>
            public StringRegexAttribute(string messageId, string regex)
                : base(messageId)
            {
                m_regex = regex;
            }

            private string m_regex;
            public string Regex
            {
                get { return m_regex; }
            }
        }
    }
}
