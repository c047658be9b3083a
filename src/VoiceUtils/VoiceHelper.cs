/*
 * Queues speech requests and speaks them one at a time on a background worker. AddVoice and
 * ClearVoice edit a list under _voiceLock, while DoPolling wakes every POLLING_INTERVAL ms and
 * calls PlayVoice, which takes the oldest entry. PlayVoice either URL-decodes an entry that starts
 * with 'T' and speaks it as is, or drops the first character and reads the last character as a
 * command. That command picks a phrase table, formats the payload (dates, department number, or a
 * money amount through encode_monystr) and passes the built sentence to TTS_Speak. Speech runs
 * asynchronously through the SAPI voice created in the constructor; if that voice could not be
 * created, entries are still dequeued but nothing is spoken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Web;
using System.ComponentModel;

namespace VoiceUtils
{
    public class VoiceHelper
    {
        /// <summary>
        /// Static, so a single lock is shared by every VoiceHelper instance; it guards each
        /// instance's PendingVoices between caller threads and the polling worker.
        /// </summary>
        static public object _voiceLock = new object();
        // 数字和语音读法对照表
        public static string[] NUMS = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
        // 语音播报分隔符
        public static char[] Delimiters = { ',', '.', ';', '!', '-', ' ' };
        /// <summary>
        /// Stays null when creating SpVoice or selecting a voice fails, and TTS_Speak then does
        /// nothing.
        /// </summary>
        private SpeechLib.SpVoice voice;
        const int POLLING_INTERVAL = 100;  // 轮询间隔 ms
        private BackgroundWorker _PollingThread;  //语音队列的轮询服务进程
        private int _Errors;               //播放语音时的错误次数
        /// <summary>
        /// FIFO of raw request strings: AddVoice appends at the end and PlayVoice removes from
        /// index 0, both under _voiceLock.
        /// </summary>
        private List<string> PendingVoices;

        /// <summary>
        /// The worker starts before the voice object is created, so the first polls can run while
        /// voice is still null.
        /// </summary>
        public VoiceHelper()
        {
            PendingVoices = new List<string>();
            // 开启轮询服务
            StartPolling();
            /*----------------媒体播放----------------*/
            try
            {
                //初始化播报
                voice = new SpeechLib.SpVoice();
                //使用系统中的第一个语音
                voice.Voice = voice.GetVoices(string.Empty, string.Empty).Item(0);
            }
            catch (Exception err)
            {
                // MessageBox.Show is modal, so the constructing thread blocks until the box is
                // dismissed.
                MessageBox.Show(string.Format("不能创建SpVoice对象:\n {0}", err.Message));
                voice = null;
            }
        }
        // 程序退出时停止轮询服务
        ~VoiceHelper()
        {
            // Only requests cancellation; the worker leaves its loop the next time it checks
            // CancellationPending, up to one interval later.
            StopPolling();
        }
        /// <summary>
        /// An entry is either 'T' plus URL-encoded text, or any leading character followed by a
        /// payload and a two-character command tail, as parsed in PlayVoice. A null entry makes
        /// PlayVoice throw, and DoPolling counts that in _Errors.
        /// </summary>
        public void AddVoice(string str)
        {
            lock(_voiceLock)
            { 
                PendingVoices.Add(str);
            }
        }

        /// <summary>
        /// Removes only entries not yet taken; text already handed to Speak is not affected.
        /// </summary>
        public void ClearVoice()
        {
            lock (_voiceLock)
            {
                PendingVoices.Clear();
            }
        }


        #region 轮询服务
        // 中止轮询后台进程
        public void StopPolling() {
            // Does nothing if polling was never started or the worker has already finished.
            if (_PollingThread == null) return;
            if (_PollingThread.IsBusy)
                _PollingThread.CancelAsync();
        }
        private void StartPolling() {
            _Errors = 0;  // 将错误次数设置为0
            // 初始化新的后台进程
            _PollingThread = new BackgroundWorker();
            // Required for CancelAsync in StopPolling; without it, BackgroundWorker.CancelAsync
            // throws InvalidOperationException.
            _PollingThread.WorkerSupportsCancellation = true;
            _PollingThread.DoWork += new DoWorkEventHandler(DoPolling);
            // DoPolling runs on a thread-pool thread, so PlayVoice and the SAPI calls happen off
            // the caller's thread.
            _PollingThread.RunWorkerAsync();
        }
        //先进先出，轮询，并从队列中移除已经播放的语音提示
        private void DoPolling(object sender, DoWorkEventArgs e) {
            BackgroundWorker worker = sender as BackgroundWorker;

            // Each pass handles at most one entry and then sleeps, so the queue drains at roughly
            // ten entries per second.
            while (true) {
                if (worker.CancellationPending) {
                    // Marks the run as cancelled in the worker's completion result.
                    e.Cancel = true;
                    break;
                }
                else {
                    try {
                        PlayVoice();
                    }
                    catch {
                        // Any exception from PlayVoice, such as an empty entry or an oversized
                        // department number, is swallowed and counted, so the loop keeps polling.
                        _Errors += 1;
                    }
                }

                // wait for the interval
                Thread.Sleep(POLLING_INTERVAL);
            }
        }
        #endregion

        /// <summary>
        /// Appends one line to a fixed path, creating the file first when it is absent; if the
        /// directory does not exist, the FileStream constructor throws.
        /// </summary>
        private void AddVoicelog(string text)
        {
            string path = "D:\\CYREVO\\voices.log";
            FileStream fs;
            if (File.Exists(path) == false)
            {
                fs = new FileStream(path, FileMode.Create);
            }
            else
                fs = new FileStream(path, FileMode.Append);
            using (StreamWriter sw = new StreamWriter(fs))
            {
                sw.WriteLine(text);
                sw.Close();
            }
            fs.Close();
        }

        //播放语音
        void TTS_Speak(string text)
        {
            // Skips silently when the voice could not be created; the entry has already been
            // removed from the queue by then.
            if (voice != null)
            {
                // SVSFlagsAsync makes Speak return without waiting for the audio, so long
                // sentences do not hold up the polling loop.
                voice.Speak(text, SpeechLib.SpeechVoiceSpeakFlags.SVSFlagsAsync);
            }
        }
        //播放传人要播放的语音
        void PlayVoice()
        {
            //定义一个传入要播放的语音串
            string str = "";
            //加锁
            lock (_voiceLock)
            {
                // 如果队列为空则返回
                if (PendingVoices.Count == 0) return;
                //传入要播放的语音串
                str = PendingVoices[0];
                //取出传入的第一个并移除，个人理解就是先进先出
                PendingVoices.RemoveAt(0);
            }

            //如果真正要播放的语音串为以"T"开始
            if (str.StartsWith("T"))
            {
                //进行链接解码
                str = HttpUtility.UrlDecode(str.Substring(1));
                //播放文字
                TTS_Speak(str);
                // Entries starting with 'T' skip the command parsing below; e.g. "Thello+world"
                // speaks "hello world", because UrlDecode turns '+' into a space.
                return;
            }
            //去掉以"$"开始的字符
            str = str.Substring(1);

            //语音串长度至少为2
            if (str.Length >= 2)
            {
                //取出语音串的末尾字符
                char ch = str[str.Length - 1];

                //检查语音串的末尾是否为结尾
                bool ok = false;
                // By this point the first character has been dropped whatever it was (an empty
                // entry throws at that Substring), and entries shorter than two characters are
                // ignored. Only a last character listed in SND_CMD_SET goes further.
                for (int i = 0; i < SND_CMD_SET.Length; i++)
                    if (ch == SND_CMD_SET[i])
                    {
                        ok = true;
                        break;
                    }
                string tempstr;
                // Unknown command characters, and every branch below whose format check fails,
                // fall through to the final return without speaking.
                if (ok)
                {
                    if (ch == 'D')
                    {
                        // Passing Length-2 requires exactly five characters before the
                        // two-character tail, with digits at positions 0, 1, 3 and 4; the
                        // separator at 2 and the character before 'D' are not checked. E.g.
                        // "05/12xD" speaks "05月12日".
                        if (checkformat(str, str.Length - 2, "mm/dd"))
                        {
                            tempstr = str.Substring(0, 2);
                            tempstr += "月";
                            tempstr += str.Substring(3, 2);
                            tempstr += "日";
                            TTS_Speak(tempstr);
                            return;
                        }
                    }
                    else if (ch == 'M')
                    {
                        // Requires exactly ten characters before the tail, with digits everywhere
                        // except positions 4 and 7; year, month and day come from positions 0–3,
                        // 5–6 and 8–9.
                        if (checkformat(str, str.Length - 2, "yyyy/mm/dd"))
                        {
                            tempstr = str.Substring(0, 4);
                            tempstr += "年";
                            tempstr += str.Substring(5, 2);
                            tempstr += "月";
                            tempstr += str.Substring(8, 2);
                            tempstr += "日";
                            TTS_Speak(tempstr);
                            return;
                        }
                    }
                    else if (ch == 'W')
                    {
                        // 'W' needs an underscore just before it; e.g. "12_W" gives src "12" and
                        // speaks the prefix followed by RES_W[12].
                        if (str[str.Length - 2] == '_')
                        {
                            string src = str.Substring(0,str.Length - 2);
                            //不是数字，直接退出
                            for (int i = 0; i < src.Length; i++)
                                if (src[i] < '0' || src[i] > '9')
                                    return;
                            //进行语音播报
                            tempstr = "您的挂号科室:";
                            //如果传入的挂号科室有效
                            if (src.Length > 0)
                            {
                                // src holds only digits here, but a very long one overflows
                                // int.Parse, which throws and is counted by DoPolling. An
                                // out-of-range number, or an empty src, speaks the prefix alone.
                                int n = int.Parse(src);
                                //选择要播报的科室名称
                                if (n >= 0 && n < RES_W.Length)
                                    tempstr += RES_W[n];
                            }
                            TTS_Speak(tempstr);
                            return;
                        }
                    }
                    else
                    {
                        //取出语音串
                        string src = str.Substring(0, str.Length - 2);
                        //只允许数字和小数点，否则直接退出
                        for (int i = 0; i < src.Length; i++)
                            if (!(src[i] >= '0' && src[i] <= '9') && src[i] != '.')
                                return;
                        //如果"R"，播放火车出站的语句,包括列车号和车票价，可以通过使用.进行区分不同语音
                        if (ch == 'R')
                        {
                            // For R, X, Y and Z the character before the command is a row letter:
                            // 'a' is row 0, 'b' row 1, and so on. Length / 2 is the row count of
                            // the two-column table, and src excludes that letter.
                            int n = str[str.Length - 2] - 'a';
                            //判断是否符合出站语音源标准
                            if (n >= 0 && n < RES_R.Length / 2)
                            {
                                //如果有头音，用于拼接语句的前面
                                tempstr = RES_R[n, 0];
                                //拼接数字
                                if (RES_R[n, 1] == "")
                                    encode_monystr(ref src);
                                // When the row's second column is empty, src has been rewritten as
                                // money; otherwise it is spoken as digits between prefix and
                                // suffix, e.g. "3dR" speaks "对不起3次车座位票已售完".
                                tempstr += src;
                                //拼接语句后面的不定值,有可能是0，1，2字符,可能有一定的逻辑含义
                                tempstr += RES_R[n, 1];
                                TTS_Speak(tempstr);
                                return;
                            }
                        }
                        else if (ch == 'X')
                        {
                            int n = str[str.Length - 2] - 'a';
                            // E.g. "12.5bX" selects row 1, and src "12.5" is encoded to "12元五角",
                            // so it speaks "退您12元五角".
                            if (n >= 0 && n < RES_X.Length / 2)
                            {
                                tempstr = RES_X[n, 0];
                                if (RES_X[n, 1] == "")
                                    encode_monystr(ref src);
                                tempstr += src;
                                tempstr += RES_X[n, 1];
                                TTS_Speak(tempstr);
                                return;
                            }
                        }
                        else if (ch == 'Y')
                        {
                            int n = str[str.Length - 2] - 'a';
                            // Same layout as the R branch, using the RES_Y rows.
                            if (n >= 0 && n < RES_Y.Length / 2)
                            {
                                tempstr = RES_Y[n, 0];
                                if (RES_Y[n, 1] == "")
                                    encode_monystr(ref src);
                                tempstr += src;
                                tempstr += RES_Y[n, 1];
                                TTS_Speak(tempstr);
                                return;
                            }
                        }
                        else if (ch == 'Z')
                        {
                            // E.g. "3aZ" speaks "请您到3号窗口取药": the suffix column is not empty, so
                            // src is not money-encoded.
                            int n = str[str.Length - 2] - 'a';
                            if (n >= 0 && n < RES_Z.Length / 2)
                            {
                                tempstr = RES_Z[n, 0];
                                if (RES_Z[n, 1] == "")
                                    encode_monystr(ref src);
                                tempstr += src;
                                tempstr += RES_Z[n, 1];
                                TTS_Speak(tempstr);
                                return;
                            }
                        }
                        else
                        {
                            // The commands left are P, K, B, H, C, p, k, b, c, T, S, N and r, the
                            // first 13 entries of SND_CMD_SET, so n falls in 0–12 and matches a
                            // RES_CMD row; the character before the command is discarded. E.g.
                            // "10.05xP" speaks "请您付款10元零五分", "3xN" speaks "3张", and "xP" speaks
                            // just "请您付款".
                            int n = -1;
                            //取出来，并确定取出来的语音串与指定的结尾是否匹配
                            for (n = 0; n < SND_CMD_SET.Length; n++)
                            {
                                if (SND_CMD_SET[n] == ch)
                                    break;
                            }
                            //如果找到则播放的语音串的起头语
                            if (n >= 0 && n < RES_CMD.Length / 2)
                            {
                                tempstr = RES_CMD[n, 0];
                                //如果需要拼接的待发音语句的金额则拼接
                                if (RES_CMD[n, 1] == "")
                                    encode_monystr(ref src);
                                //默认的是拼接信息
                                tempstr += src;
                                //拼接后面的字符
                                tempstr += RES_CMD[n, 1];
                                //播放语音
                                TTS_Speak(tempstr);
                            }
                        }
                    }
                }
                return;
            }
        }

        #region HIS语音播报重新编写的代码

        // 操作类型，用"."接和的数据表示部分操作，播报的时候部分要拆分播报
        public static char[] SND_CMD_SET = { 'P', 'K', 'B', 'H', 'C', 'p', 'k', 'b', 'c', 'T', 'S', 'N', 'r', 'D', 'M', 'R', 'X', 'Y', 'Z', 'W' };

        //各项类型的语音与SND_CMD_SET中的结尾字符按位置对应
        //口头语发音
        public static string[,] RES_CMD = 
        {
            {"请您付款",""},
            {"预收",""},
            {"找零",""},
            {"您好,请稍等",""},
            {"找零请当面点清,谢谢",""},
            {"票价",""},
            {"收您",""},
            {"找您",""},
            {"结账收据和找零请当面点清,谢谢",""},
            {"谢谢",""},
            {"对不起",""},
            {"","张"},
            {"","次"}
        };

        /// <summary>
        /// Indexed by the number parsed from a 'W' command; the list has 38 names, so numbers from
        /// 38 upward add no department name.
        /// </summary>
        public static string[] RES_W = {	
		"眼科门诊","耳鼻喉科门诊","心血管门诊","妇产科门诊",
		"急诊耳鼻喉科","口腔科门诊","儿科门诊","体检中心",
		"神经内科门诊","急诊心血管科","专家门诊皮肤科","专家门诊中医科",
		"专家门诊肿瘤","急诊内科","急诊普外科","急诊妇产科",
		"急诊骨科","急诊胸科","急诊口腔科","急诊神内科",
		"急诊泌尿科","急诊眼科","家庭医学中心","整形美容门诊",
		"专家门诊泌尿","专家门诊普外","专家门诊骨科","康复中心门诊",
		"麻醉门诊","综合内科门诊","儿科保健康复","专家门诊心血管",
		"肾透门诊","专家门诊胸外","屈光矫治中心","亦庄大雄卫生站",
		"亦庄新康卫生站","综合门诊神外"
		};


        // 住院相关的语音播报
        public static string[,] RES_X = 
        {	
            {	"请您到挂号室输入门诊号",""},
		    {	"退您",""},
		    {	"请您出示就诊卡",""},
		    {	"正在结账,请稍等",""},
		    {	"您好,请出示住院预交金收据",""},
		    {	"您好,请出示挂号条",""},
		    {	"明细在发票右边,请勿丢失,谢谢",""},
		    {	"请您出示医保手册",""},
		    {	""	,""},
		    {	"请您支付住院预交金",""},
		    {	"您的账户余额",""},
		    {	"您的住院费合计",""},
		    {	"您还需补交",""},
		    {	"退您住院预付金",""},
		    {	"现金支付",""},
		    {	"转账支付",""},
		    {	"祝您早日康复,再见",""},
		    {	"账户支付",""},
		    {	"请核对患者名",""},
		    {	"请核对病人姓名",""},
		    {	"请稍等",""},
		    {	"退款金额",""},
		    {	"本市医保病人请出示蓝色医保手册",""},
            {   "药已配齐,请您查收",""},
            {   "请您出示医保手册,如未带手册,请于交费前到建卡处补录手册号",""},
            {   "请到建卡处填写医保手册",""}
        };

        // 注册时的语音播报
        public static string[,] RES_Y = 
        {	
            {	"请问您是住院还是出院",""},
		    {	"请问您挂什么科",""},
		    {	"请问您是初诊还是复诊",""},
		    {	"请问您挂专家门诊还是普通门诊",""},
		    {	"请问您的姓名",""},
		    {	"请您出示社会保障卡",""},
		    {	"请您出示磁卡",""},
		    {	"请您出示身份证",""},
		    {	"请您出示住院通知单",""},
		    {	"请您出示病历卡",""},
		    {	"请核实您的姓名",""},
		    {	"请您先填好病历卡",""},
		    {	"请您先预诊,然后再挂号",""},
		    {	"请您保管好预交金收据,凭此收据结账",""},	
		    {	"您的手续已办好,请您去病区住院部办理入院手续",""},	
		    {	"医保支付",""},
		    {	"您好",""},
		    {	"您存入的金额是",""},
		    {	"",""},
		    {	"您的预交款不足请补交",""},
		    {	"本窗口暂停服务",""},
		    {	"祝您早日康复",""},
		    {	"请核对姓名",""},
		    {	"请再输入一次",""},
		    {	"请您输入密码，按确认结束",""},
		    {	"请核实",""}
        };

        // 请到XX窗口取药的语音播报
        public static string[,] RES_Z =
        {	
            {	"请您到","号窗口取药"	},
            {	"请您到","号窗口划价"	},
            {	"请您到","号检票口检票进站"	},
            {	"请您到","号窗口收取清单"	}
        };

        // 关于铁道部火车的发音
        public static string[,] RES_R =
        {	
            {	"请问您去哪里",""	},
            {	"请问您买哪次车票",""	},
            {	"请问您买几张",""	},
            {	"对不起","次车座位票已售完"	},
            {	"对不起","次车卧铺票已售完"	},
            {	"祝您旅途愉快",""	},
            {	"请拿好车票,祝您旅途愉快",""	},
            {	"请勿携带危险品上车",""	},
            {	"对不起","次车票已售完"	},
            {	"对不起本次车无卧铺,是否购买",""	},
            {	"对不起本次车无座位,是否购买",""	},
            {	"对不起本次车票已售完",""	},
            {	"请问您去什么地方",""	},
            {	"本窗口用餐时间",""	},
            {	"请排队的旅客到其他窗口购票",""	},
            {	"您好,请讲",""	},
            {	"您要的车票已售完,是否选择其他车",""	},
            {	"本窗口只售当天票",""	},
            {	"您要的车票无座位,是否购买",""	},
            {	"请核对车票上的日期车次和到站",""	},
            {	"您要的车票无卧铺,是否购买",""	}
        };
        //检查日期格式是否合格，主要检查的是除分隔符外是否都为数字
        public static bool checkformat(string src, int lenth, string fmt)
        {
            // The caller passes the string length minus the two-character tail, so a wrongly sized
            // date is rejected here. Separator characters in src are never checked, so "05-12"
            // also matches "mm/dd".
            if (lenth != fmt.Length) return false;
            for (int i = 0; i < lenth; i++)
            {
                if (fmt[i] != '/')
                {
                    if (src[i] < '0' || src[i] > '9')
                        return false;
                }
            }
            return true;
        }
        //检查是否为数字
        public static bool check_number(string src, int lenth)
        {
            //长度为0直接退出
            if (lenth == 0) return false;
            //只有为数字时才能往下执行
            for (int i = 0; i < lenth; i++)
            {
                // A lenth greater than src.Length throws IndexOutOfRangeException instead of
                // returning false.
                if (src[i] < '0' || src[i] > '9')
                    return false;
            }
            return true;
        }
        //编码钱的金额，该函数用以将金额字符串转换成适合于发音的字符串
        //即：1.10 -> 1元一角 0.09 -> 九分 300.9 -> 300元九角 205.01 -> 205元零一分
        public static void encode_monystr(ref string str)
        {
            //如果传入的字符串为空直接退出
            if (str.Length == 0) return;
            // Keeps the full input, because str is cut down to the integer part next. Integer
            // digits stay as numerals, and only the first two decimal digits become spoken digits
            // from NUMS; later ones are ignored, so "1.234" gives "1元二角三分". Without a dot, "12"
            // simply becomes "12元".
            string res = str;
            //寻找小数点的位置
            int dindex = str.IndexOf('.');
            //判断金额字符串中是否有合法的小数点
            if (dindex >= 0)
            {
                //统一整数额度的设置
                str = str.Substring(0, dindex);
                // Only an integer part of exactly "0" is dropped, so "0.09" reads "九分"; "00" is
                // kept as "00元", while ".5" has an empty integer part and gives "五角".
                if (str == "0")
                    str = "";
                if (str.Length > 0)
                    str = str + "元";
                //处理点后面的数据,角子和分
                int j = 0;
                // A missing decimal digit counts as 0, so "3." gives "3元" and "3.5" gives "3元五角".
                int j1 = 0;
                //如果小数点个数大于1位和两位才进行赋值
                if (res.Length > dindex + 1)
                    j = res[dindex + 1] - '0';
                if (res.Length > dindex + 2)
                    j1= res[dindex + 2] - '0';
                //角子下的分不为空，才能进来
                if (j1 != 0)
                {
                    //角子为空零分存在则需要加零进行头部的添加
                    if (j == 0)
                    {
                        //原有的头部不为空，则添加一个零
                        if (str.Length != 0)
                            str = str + "零";
                        // The 零 stands in for the skipped jiao: "205.01" gives "205元零一分", while
                        // "0.01" has no yuan part and gives "一分".
                        str = str + NUMS[j1];
                        str = str + "分";
                    }
                    //角子不为空，则拼接发音对应的角子和分
                    else
                    {
                        str = str + NUMS[j];
                        str = str + "角";
                        str = str + NUMS[j1];
                        str = str + "分";
                    }
                }
                else//没有分的情况
                {
                    //没有角的不拼接
                    if (j != 0)
                    {
                        str = str + NUMS[j];
                        str = str + "角";
                    }
                }
            }
            else
                str = str + "元";
        }
        #endregion
    }
}
