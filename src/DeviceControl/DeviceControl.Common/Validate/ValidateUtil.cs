/*
 * Checks incoming commands before they are handled. ValidateParameter reads each property of the
 * given type from the command by reflection. It runs the check for every validation attribute on
 * that property and stops at the first failure. It returns a ResponseErrorCommand holding the
 * command name, the failing property, the message ID and, for range failures, the bounds.
 * ValidateAuth looks up the role, connection mode and command in CommonValue.AUTH_DICT and also
 * restricts "Console" to debug mode. Both methods return null on success.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Reflection;

using DeviceControl.Common.Util;
using DeviceControl.DataAccess.Command;
using DeviceControl.DataAccess.Dto;

namespace DeviceControl.Common.Validate
{
    /// <summary>
    /// バリデーションユーティリティ
    /// </summary>
    internal class ValidateUtil
    {
        /// <summary>
        /// 標準ユーティリティ　プライベートコンストラクタ
        /// </summary>
        private ValidateUtil()
        {
        }

        /// <summary>
        /// 共通バリデーションチェック
        /// </summary>
        /// <param name="command">コマンド</param>
        /// <param name="type">コマンドクラス</param>
        /// <returns>レスポンス</returns>
        public static CommandBase ValidateParameter(CommandBase command, Type type)
        {
            // One error object is reused for every check. Its fields are overwritten before each
            // attribute, so a returned error carries only the values of the failing attribute and
            // property.
            ResponseErrorCommand resError = new ResponseErrorCommand();
            resError.command = command.command;

            // Values are read from command through properties of type, so type must be the
            // command's runtime type or one of its bases, otherwise GetValue throws
            // TargetException.
            foreach (var prop in type.GetProperties())
            {
                //エラープロパティ値生成
                resError.error_prop = command.command + "." + prop.Name;

                //属性チェック
                foreach (var attr in prop.GetCustomAttributes())
                {
                    //バリデータ属性区分
                    if (attr is ValidateAttribute.CommonValidateAttribute)
                    {
                        // The code is set before the check runs, so it is already in place when
                        // that check returns the error.
                        resError.error_code = ((ValidateAttribute.CommonValidateAttribute)attr).MessageId;

                        // Dispatch is by exact class name, so a subclass with another name matches
                        // no case and its attribute is silently skipped.
                        switch (attr.GetType().Name)
                        {
                            case "NotBlankAttribute":
                                object name = prop.GetValue(command);
                                if (name == null || "".Equals(name))
                                {
                                    return resError;
                                }
                                break;

                            case "StringRegexAttribute":
                                // A null value reaches Regex.IsMatch, which throws
                                // ArgumentNullException.
                                string value = (string)prop.GetValue(command);
                                if (Regex.IsMatch(value, ((ValidateAttribute.StringRegexAttribute)attr).Regex))
                                {
                                }
                                else
                                {
                                    return resError;
                                }
                                break;

                            case "NumberRangeAttribute":
                                object number = prop.GetValue(command);
                                object max = ((ValidateAttribute.NumberRangeAttribute)attr).Max;
                                object min = ((ValidateAttribute.NumberRangeAttribute)attr).Min;
                                bool flag = true;
                                // The four type tests are independent. A value of any other type,
                                // such as short or decimal, leaves flag true and passes. For
                                // example, int 15 with bounds 1 and 10 fails because 15 > 10.
                                if (number is int)
                                {
                                    if ((int)number > (int)max || (int)number < (int)min)
                                    {
                                        flag = false;
                                    }
                                }
                                if (number is long)
                                {
                                    if ((long)number > (long)max || (long)number < (long)min)
                                    {
                                        flag = false;
                                    }
                                }
                                if (number is float)
                                {
                                    if ((float)number > (float)max || (float)number < (float)min)
                                    {
                                        flag = false;
                                    }
                                }
                                if (number is double)
                                {
                                    if ((double)number > (double)max || (double)number < (double)min)
                                    {
                                        flag = false;
                                    }
                                }

                                if (flag)
                                {
                                }
                                else
                                {
                                    //刺さったパラメータ文字列生成
                                    resError.error_params = new List<string>();
                                    // Min is added before max, so message parameters are ordered
                                    // lower bound then upper bound, for example ["1", "10"].
                                    resError.error_params.Add(min.ToString());
                                    resError.error_params.Add(max.ToString());
                                    return resError;
                                }
                                break;

                            case "StringLengthAttribute":
                                string strValue = (string)prop.GetValue(command);
                                int maxs = ((ValidateAttribute.StringLengthAttribute)attr).Max;
                                int mins = ((ValidateAttribute.StringLengthAttribute)attr).Min;
                                // The bounds are inclusive: with min 1 and max 8, both "a" and
                                // "abcdefgh" pass, while "" and a 9-character string fail. A null
                                // value throws NullReferenceException here.
                                if (strValue.Length > maxs || strValue.Length < mins)
                                {
                                    //刺さったパラメータ文字列生成
                                    resError.error_params = new List<string>();
                                    resError.error_params.Add(mins.ToString());
                                    resError.error_params.Add(maxs.ToString());
                                    return resError;
                                }
                                break;
                        }
                    }
                }
            }
            // Reached only when every attribute on every property has passed.
            return null;
        }

        /// <summary>
        /// 認証チェック
        /// </summary>
        /// <param name="loginInfo">ログイン情報</param>
        /// <param name="cmd">要求コマンド</param>
        /// <returns>エラー結果</returns>
        public static CommandBase ValidateAuth(LoginDto loginInfo, CommandBase cmd, bool debugMode)
        {
            // Remains null when the request is authorized.
            ResponseErrorCommand resErrorCmd = null;

            if (loginInfo == null)
            {
                resErrorCmd = new ResponseErrorCommand();
                resErrorCmd.command = cmd.command;
                resErrorCmd.error_code = "eID_Internal_Auth";
            }
            else
            {
                //要求コマンドが権限と接続種別に沿っているか
                bool result;
                string key = loginInfo.role + ":" + loginInfo.conn_mode + ":" + cmd.command;
                // TryGetValue leaves result false when the key is absent, so any role, mode and
                // command combination not listed in the dictionary is denied.
                CommonValue.AUTH_DICT.TryGetValue(key, out result);

                // "Console" is denied outside debug mode even when the dictionary allows it.
                if (!result || ("Console".Equals(cmd.command) && !debugMode))
                {
                    resErrorCmd = new ResponseErrorCommand();
                    resErrorCmd.command = cmd.command;
                    resErrorCmd.error_code = "eID_Internal_Auth";
                }
            }

            return resErrorCmd;
        }
    }
}
