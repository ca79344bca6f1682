/*
 * Serves a paged device list to a client and keeps resending it on a timer. BeginProcess stores
 * the incoming begin command in beginCommand, turns its category and login role into search
 * filters, and returns the first result from DeviceManager.GetDeviceList. Each later DoNotify call
 * repeats the same query from the stored command, and the caller is handed the interval constant
 * through the out parameter. EndProcess clears the stored command, so DoNotify returns null after
 * it and also before any BeginProcess call. Temp and createItem build random unit records in
 * allData and cut one page out of them, with allData kept between calls.
 */
using System;
using DeviceControl.BusinessLogic.ControlIF;
using DeviceControl.DataAccess.Command;
using DeviceControl.DataAccess.Dto;
using DeviceControl.DataAccess;
using DeviceControl.Device;

namespace DeviceControl.BusinessLogic.ControlIF.Impl
{
    /// <summary>
    /// Timer-driven processor whose state between calls is the stored begin command plus the
    /// allData cache used only by Temp.
    /// </summary>
    internal class MainUnitInfoListProcessor : IAsyncWithTimer_StopProcessor
    {
        /// <summary>
        /// Cache of generated units, created on the first Temp call with record_count slots and
        /// filled by createItem by index; later Temp calls regenerate only some of its entries.
        /// </summary>
        UnitExtInfoDto[]            allData;

        /// <summary>
        /// Returned through the out interval parameter by both BeginProcess and EndProcess.
        /// </summary>
        private const long intervalConst = 1000;
        /// <summary>
        /// Request that DoNotify replays; null means no request is active, and it is also read by
        /// Temp and createItem for page size and page number.
        /// </summary>
        private MainUnitInfoListBeginCommand    beginCommand;

        /// <summary>
        /// Casts the message to the begin command, so any other command type throws
        /// InvalidCastException here; page and data_num must have values, or .Value throws
        /// InvalidOperationException.
        /// </summary>
        public CommandBase BeginProcess(CommandBase message, IDbConnection connection, out long interval)
        {
            interval = intervalConst;
            beginCommand = (MainUnitInfoListBeginCommand)message;

            ResponseSuccessCommand res = new ResponseSuccessCommand();

            //---------- 検索条件 ---------
            int? srh_category = null;
            int? srh_category_user_id = null;
            int? srh_login_user_id = null;
            // Category -1 maps to the category filter 1, a positive category becomes a
            // category-user filter, and 0 or any other negative value applies no category filter;
            // for example, category 5 gives srh_category null and srh_category_user_id 5.
            if (beginCommand.category == -1)
                srh_category = 1;
            if (beginCommand.category > 0)
                srh_category_user_id = beginCommand.category;
            // Only role 3 narrows the list to the logged-in user's id; every other role passes
            // null, leaving that filter off.
            if (beginCommand.loginInfo.role == 3)
                srh_login_user_id = beginCommand.loginInfo.m_user_id;

            // Page and page size go to the query unchanged, and the third argument is always null
            // here.
            res.data = DeviceManager.GetDeviceList(
                beginCommand.page.Value,
                beginCommand.data_num.Value,
                null,
                srh_category,
                srh_category_user_id,
                srh_login_user_id
                );

            return res;
        }

        /// <summary>
        /// Runs on each timer tick and rebuilds the whole response from the stored request, so
        /// every push reflects the current device list with the same paging and filters as the
        /// first reply.
        /// </summary>
        public CommandBase DoNotify()
        {
            // Ticks that arrive before BeginProcess or after EndProcess produce no message.
            if (beginCommand == null) return null;

            ResponseSuccessCommand res = new ResponseSuccessCommand();
            // Copies the command id from the original request so the receiver can match each
            // pushed list to the request that started it.
            res.command = beginCommand.command;

            //---------- 検索条件 ---------
            int? srh_category = null;
            int? srh_category_user_id = null;
            int? srh_login_user_id = null;

            // Same filter mapping as BeginProcess; both copies must stay identical, or pushed
            // pages would be filtered differently from the first reply.
            if (beginCommand.category == -1)
                srh_category = 1;

            if (beginCommand.category > 0)
                srh_category_user_id = beginCommand.category;

            if (beginCommand.loginInfo.role == 3)
                srh_login_user_id = beginCommand.loginInfo.m_user_id;

            res.data = DeviceManager.GetDeviceList(
                beginCommand.page.Value,
                beginCommand.data_num.Value,
                null,
                srh_category,
                srh_category_user_id,
                srh_login_user_id
                );

            return res;
        }

        /// <summary>
        /// Clearing the stored request is what stops DoNotify from sending; the message argument is
        /// not read and the method returns no response.
        /// </summary>
        public CommandBase EndProcess(CommandBase message, out long interval)
        {
            beginCommand = null;
            interval = intervalConst;
            return null;
        }

        /** 動作確認用 */
        private RecordInfoListDto Temp()
        {
            // Builds one page of generated units from allData, creating the cache on first use and
            // partly regenerating it on later calls.
            RecordInfoListDto res = new RecordInfoListDto();
            // The fixed count of 50 also sets the size of allData on the first call.
            res.record_count = 50;
            // The record list holds exactly one page; slots past the end of allData stay null.
            res.record_list = new UnitExtInfoDto[beginCommand.data_num.Value];
            var rnd = new Random();

            // On later calls only a spread of entries is regenerated: a random start in [0,
            // data_num) and then every data_num-th index; with data_num 10 and start 3, units 3,
            // 13, 23, 33 and 43 are rebuilt.
            if (allData != null)
            {
                int idx = rnd.Next(0, beginCommand.data_num.Value);
                for (int i = 0; i < res.record_count; i++)
                {
                    if (i == idx)
                    {
                        createItem(i, rnd);
                        idx += beginCommand.data_num.Value;
                    }
                }
            }else
            {
                // allData must be allocated before createItem runs, since createItem writes into
                // allData[i].
                allData = new UnitExtInfoDto[res.record_count];
                for (int i = 0; i < res.record_count; i++)
                {
                    createItem(i, rnd);
                }
            }

            // First index of the requested page; with data_num 10 and page 2, k runs from 20 to
            // 29.
            int k = beginCommand.data_num.Value * beginCommand.page.Value;
            int n = 0;
            // Copying stops at the page end or the cache end; with data_num 10, page 4 copies 40
            // to 49, while page 5 starts at k 50 and copies nothing.
            while (beginCommand.data_num * (beginCommand.page + 1) > k && k < allData.Length)
            {
                res.record_list[n++] = allData[k];
                k++;
            }

            return res;
        }

        /// <summary>
        /// Builds one random unit and stores it at allData[i], so the caller must have allocated
        /// allData with more than i slots.
        /// </summary>
        private void createItem(int i,Random random)
        {
            int[] STATUS_LIST = { 0, 1, 2 };
            int[] COLOR_LIST = {
                (int)0xff00ff, (int)0x8020ff, (int)0x0000ff, (int)0x0080ff, (int)0x00ffff, (int)0x00ff00, (int)0xffff00, (int)0xff8000,
                (int)0xff0000, (int)0x18945c, (int)0x806000, (int)0x800000, (int)0xffffff, (int)0x808080, (int)0x404040, (int)0x0 };
            string[] IMAGE_LIST = {
                "iVBORw0KGgoAAAANSUhEUgAAAUAAAAC0CAIAAABqhmJGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAeMSURBVHhe7ZPBbVVRFAOpgApY0mc6Sh+/GGoIio2wYtZI58kzmv29Ohp/+/Xj5yN8ewL15//kn8cA3t4YMMCDYcDwGD5e3/GvvgkDvsvH+wu/+E/E0+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDPguCRdtFTyubsKA75Jw0VbB4+omDBg+yUjwUTJg+KSywGf4/voN+hETCycVDQEAAAAASUVORK5CYII=",
                "iVBORw0KGgoAAAANSUhEUgAAAUAAAAC0CAIAAABqhmJGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAJdSURBVHhe7dXBTYVQFEVRsADmNKC9WDA9UII2YBk4uRUYvmEna03emb/s3PU6t+UB1q/vWfzJ9fE+65mOfQa3epsXCBIwhAkYwgQMYQKGMAFDmIAhTMAQJmAIEzCECRjCBAxhAoYwAUOYgCFMwBAmYAgTMIQJGMIEDGEChjABQ5iAIUzAECZgCBMwhAkYwgQMYQKGMAFDmIAhTMAQJmAIEzCECRjCBAxhAoYwAUOYgCFMwBAmYAgTMIQJGMIEDGEChjABQ5iAIUzAECZgCBMwhAkYwgQMYQKGsPU6t5nwOsc+g1u5wBAmYAgTMIQJGMIEDGEChjABQ5iAIUzAECZgCBMwhAkYwgQMYQKGMAFDmIAhTMAQJmAIEzCECRjCBAxhAoYwAUOYgCFMwBAmYAgTMIQJGMIEDGEChjABQ5iAIUzAECZgCBMwhAkYwgQMYQKGMAFDmIAhTMAQJmAIEzCECRjCBAxhAoYwAUOYgCFMwBAmYAgTMIQJGMIEDGEChjABQ5iAIUzAECZgCBMwhAkYwtbr3Gb+v2OfwY0+f2Y8ir9+DRcYwgQMYQKGMAFDmIAhTMAQJmAIEzCECRjCBAxhAoYwAUOYgCFMwBAmYAgTMIQJGMIEDGEChjABQ5iAIUzAECZgCBMwhAkYwgQMYQKGMAFDmIAhTMAQJmAIEzCECRjCBAxhAoYwAUOYgCFMwBAmYAgTMIQJGMIEDGEChjABQ5iAIUzAECZgCBMwhAkYwgQMYQKGMAFDmIAhTMAQJmAIEzCECRjCBAxhAoYwAUOYgCFMwBAmYAgTMGQtyy/wCw5VG+NAggAAAABJRU5ErkJggg==",
                "iVBORw0KGgoAAAANSUhEUgAAAUAAAAC0CAIAAABqhmJGAAAAAXNSR0IArs4c6QAAAARnQU1BAACxjwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAA2QSURBVHhe7dYxal1hDIRRryXr8WKyloAX4fJBahdZRmrvIzFICPF1FghmHhKnutWIXwP35cfj9XzXz18fTwOrqUFafci/7Qo8EU/1z23qyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+2K/BEPFXWwmfqyDqspgZp9SH/tivwRDxV1sJn6sg6rKYGafUh/7Yr8EQ8VdbCZ+rIOqymBmn1If+29QL//vzz9vcdH93FU2UtfKaOrMNqapBWH/JvWy/w87X3SzxV1sJn6sg6rKYGafUh/7b7hZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfV1CCtPuTfdgWeiKfKWvhMHVmH1dQgrT7k33YFnoinylr4TB1Zh9XUIK0+5N92BZ6Ip8pa+EwdWYfVjpcr8EScftbCZ6q0HVY7Xq7AE3H6WQufqdJ2WO04ebz+B39zJi9gC2/8AAAAAElFTkSuQmCC" };

            UnitExtInfoDto unit = new UnitExtInfoDto();
            // Ids and names are 1-based, so index 0 becomes id 1 and name unit1, and the address
            // string is built from 100 plus the index.
            unit.m_unit_id = i + 1;
            unit.unit_name = "unit" + (i + 1);
            // Next(0, 3) excludes its upper bound, giving an index from 0 to 2 that covers the
            // whole status list.
            unit.unit_status = STATUS_LIST[random.Next(0, 3)];
            unit.ip_address = "192.168.0." + (100 + i);
            // Yields 0 or 1; an image string is set only for 1, otherwise unit_image keeps its
            // default.
            unit.unit_image_enable = random.Next(0, 2);
            if (1 == unit.unit_image_enable)
            {
                unit.unit_image = IMAGE_LIST[random.Next(0, 3)];
            }
            // Three extended statuses, each drawn independently from the status list.
            unit.ext_unit_status_list = new int[] { STATUS_LIST[random.Next(0, 3)], STATUS_LIST[random.Next(0, 3)], STATUS_LIST[random.Next(0, 3)] };
            // Sync status is drawn from 0 to 3, one wider than the status list.
            unit.syn_status = random.Next(0, 4);
            // Every unit gets exactly eight antennas, each with a random status.
            unit.ant_info_list = new AntennaInfoDto[8];
            int validNum = 0;
            for (int j = 0; j < 8; j++)
            {
                AntennaInfoDto ant = new AntennaInfoDto();
                ant.ant_status = STATUS_LIST[random.Next(0, 3)];
                // Only antennas with status 1 are counted as valid and get a random phs of 0 or 1;
                // all others get phs 0.
                if (1 == ant.ant_status)
                {
                    validNum++;
                    ant.ant_phs = random.Next(0, 2);
                }
                else
                {
                    ant.ant_phs = 0;
                }

                unit.ant_info_list[j] = ant;
            }
            // Collects the indices of the status-1 antennas in ascending order; for example, valid
            // antennas 2 and 5 with validNum 2 give [2, 5].
            int[] syncAnts = null;
            // When no antenna has status 1, syncAnts stays null, which later leaves every mic at
            // its default fields.
            if (validNum > 0)
            {
                syncAnts = new int[validNum];
                for (int j = 0, k = 0; j < 8; j++)
                {
                    if (1 == unit.ant_info_list[j].ant_status)
                    {
                        syncAnts[k] = j;
                        k++;
                    }
                }
            }

            // Every unit gets exactly sixteen mics, numbered and named from 0.
            unit.mic_info_list = new MicInfoDto[16];
            for (int j = 0; j < 16; j++)
            {
                MicInfoDto mic = new MicInfoDto();
                mic.mic_no = j;
                mic.mic_name = "mic" + j;
                // Next(0, 16) reaches all sixteen entries of the color list.
                mic.mic_color = COLOR_LIST[random.Next(0, 16)];
                // Mic status is drawn only when at least one antenna is valid, so a unit without
                // valid antennas has no mic with status 1.
                if (syncAnts != null)
                {
                    mic.mic_status = STATUS_LIST[random.Next(0, 3)];
                    // Only mics with status 1 get battery (0 to 2), RF and audio levels (0 to 5)
                    // and an antenna number.
                    if (1 == mic.mic_status)
                    {
                        mic.battery_status = random.Next(0, 3);
                        mic.rf_level = random.Next(0, 6);
                        mic.audio_level = random.Next(0, 6);
                        // The antenna number is taken from syncAnts, so a mic with status 1 always
                        // points at an antenna whose status is also 1.
                        mic.ant_no = syncAnts[random.Next(0, validNum)];
                    }
                }

                unit.mic_info_list[j] = mic;
            }

            // Replaces any earlier unit at this index, which is how Temp regenerates cached
            // entries.
            allData[i] = unit;
        }
    }
}
