// Stands in for the game server's HTTP side (not part of the project): an HttpListener on http://127.0.0.1:PORT/ that
// answers every URL the client calls (HttpUrls, AssetPath, the levelurl of a level) in the client's wire format, written
// and read with the game's own MessageData and beans. Its state lives in memory: accounts (by device id and by name)
// with their gold and diamonds, uploaded levels (served back at their levelurl), the plays that make ranks, challenge
// jackpots, achievements and the daily progress, and the mail that claimed achievement rewards go to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SharpCompress.Compressors.LZMA;

namespace GameServer
{
    public class HttpServer
    {
        public class Account
        {
            public UserInfo info = new UserInfo();
            public string password = string.Empty, device = string.Empty, verifyCode, verifiedCode;
            public List<int> storyPassed = new List<int>();
            public List<int> achClaimed = new List<int>();
            public List<EmailReward> mail = new List<EmailReward>();
        }

        public class Level
        {
            public int id, owner, jackpot;
            /// <summary>0 no challenger has won yet, 1 the jackpot waits for its owner, 2 collected.</summary>
            public int state;
            public string uuid, name;
            public byte[] bytes;
        }

        public class Play
        {
            /// <summary>mode 0 an adventure level, 1 a challenge (uploaded) level; time in seconds.</summary>
            public int uid, levelId, mode, time;
            public bool won;
            public DateTime at;
        }

        class Refusal : Exception
        {
            public readonly int status;
            public Refusal(int status, string text) : base(text) { this.status = status; }
        }

        public readonly int Port;
        /// <summary>The client's version that needs no update (check_game_edition).</summary>
        public string MainVersion = "1.0";
        /// <summary>Resource versions (asset/versions: the client's VersionInfo beans, in order) and their packages by
        /// file name (asset/NAME+CODE.zupk).</summary>
        public readonly List<VersionInfo> Versions = new List<VersionInfo>();
        public readonly Dictionary<string, byte[]> Packages = new Dictionary<string, byte[]>();
        public readonly List<Account> Accounts = new List<Account>();
        public readonly Dictionary<int, Level> Levels = new Dictionary<int, Level>();
        public readonly List<Play> Plays = new List<Play>();
        public readonly List<StoreGoods> Goods = new List<StoreGoods>();
        readonly Dictionary<int, byte[]> story = new Dictionary<int, byte[]>();
        readonly HttpListener listener = new HttpListener();
        int nextUser = 10000, nextLevel = 101;

        /// <summary>Listens on http://127.0.0.1:port/ (0 = a free port).</summary>
        public HttpServer(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            LoadStory();
            Goods.Add(new StoreGoods { classId = 1, listgoods = Pairs(10002, 1), listprice = Pairs(1, 500) });
            Goods.Add(new StoreGoods { classId = 1, zhekou = 80, song = Pairs(1, 100), listgoods = Pairs(10004, 1), listprice = Pairs(2, 50) });
            Goods.Add(new StoreGoods { classId = 2, rexiao = 1, listgoods = Pairs(1, 1000), listprice = Pairs(2, 10) });
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Run) { IsBackground = true }.Start();
        }

        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        /// <summary>Publishes resource version "asset"+code: a UPK (int count; per file string path, int length, bytes)
        /// of a few files (or of the files given, by path), LZMA-compressed (5 property bytes, 8-byte length, data), listed in asset/versions.</summary>
        public void PublishResource(string code, Dictionary<string, string> files = null)
        {
            files = files ?? new Dictionary<string, string>
            {
                { "notice.txt", "资源版本 " + code },
                { "Config/version.txt", code },
            };
            MemoryStream upk = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(upk);
            writer.Write(files.Count);
            foreach (KeyValuePair<string, string> f in files)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(f.Value);
                writer.Write(f.Key);
                writer.Write(bytes.Length);
                writer.Write(bytes);
            }
            MemoryStream packed = new MemoryStream();
            LzmaStream lzma = new LzmaStream(new LzmaEncoderProperties(), false, packed);
            lzma.Write(upk.ToArray(), 0, (int)upk.Length);
            lzma.Dispose();
            Packages["asset" + code + ".zupk"] = lzma.Properties.Concat(BitConverter.GetBytes(upk.Length)).Concat(packed.ToArray()).ToArray();
            Versions.Add(new VersionInfo { versionUUID = Guid.NewGuid().ToString("N"), versionCode = code, versionName = "asset", versionDesc = "资源更新 " + code });
        }

        public void Stop()
        {
            listener.Close();
        }

        static List<KeyValueVo> Pairs(int key, int value)
        {
            return new List<KeyValueVo> { new KeyValueVo { key = key, value = value } };
        }

        /// <summary>The adventure levels: StoryLevels.txt lines "LevelID  chartId x y rotate|...", made into level files.</summary>
        void LoadStory()
        {
            using (StreamReader reader = new StreamReader(typeof(HttpServer).Assembly.GetManifestResourceStream("StoryLevels.txt")))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] cells = line.Split('\t');
                    if (line.StartsWith("#") || cells.Length < 2) continue;
                    int levelId = int.Parse(cells[0]);
                    EditSceneInfo map = new EditSceneInfo();
                    map.meshInfo.Add(new Position2(0, 0));
                    map.PutMetaValue("set_Roles", "[0,1,2]");
                    map.PutMetaValue("set_jiangchi", "0");
                    map.PutMetaValue("set_zhuti", "0");
                    map.PutMetaValue("set_LevelName", ChartManager.Instance.GetLevelData().Find(v => v.LevelID == levelId).LevelName);
                    map.PutMetaValue("set_Condition1", "0");
                    map.PutMetaValue("set_Condition2", "0");
                    foreach (string item in cells[1].Split('|'))
                    {
                        string[] p = item.Split(' ');
                        map.SceneInfo.Add(new SceneItemInfo { id = p[0], pos = new Position2(int.Parse(p[1]), int.Parse(p[2])), rotate = float.Parse(p[3]) });
                    }
                    story[levelId] = Reply(map);
                }
            }
        }

        void Run()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
                int status = 200;
                byte[] reply;
                try
                {
                    MemoryStream body = new MemoryStream();
                    ctx.Request.InputStream.CopyTo(body);
                    lock (this) reply = Answer(path, MessageData.CreateMessage(body.ToArray()));
                }
                catch (Refusal r) { status = r.status; reply = Encoding.UTF8.GetBytes(r.Message); }
                catch (Exception e) { status = 500; reply = Encoding.UTF8.GetBytes(e.Message); }
                Console.WriteLine("[server] " + ctx.Request.HttpMethod + " /" + path + " " + status);
                try
                {
                    ctx.Response.StatusCode = status;
                    ctx.Response.ContentLength64 = reply.Length;
                    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                    ctx.Response.Close();
                }
                catch (Exception) { }
            }
        }

        static byte[] Reply(params object[] values)
        {
            MessageData msg = new MessageData();
            foreach (object v in values) msg.AddObject(v);
            return msg.ToDataBytes();
        }

        Account User(int uid)
        {
            return Accounts.Find(v => v.info.id == uid) ?? throw new Refusal(404, "用户不存在");
        }

        /// <summary>The device logs in to this account from now on: no other account keeps it.</summary>
        void MoveDevice(Account a, string device)
        {
            Accounts.ForEach(v => { if (v.device == device) v.device = string.Empty; });
            a.device = device;
        }

        Account UserByName(string name)
        {
            return Accounts.Find(v => v.info.username == name && name != string.Empty) ?? throw new Refusal(404, "用户不存在");
        }

        Level LevelOf(int levelId)
        {
            Level level;
            return Levels.TryGetValue(levelId, out level) ? level : throw new Refusal(404, "关卡不存在");
        }

        LevelData Chart(int levelId)
        {
            return ChartManager.Instance.GetLevelData().Find(v => v.LevelID == levelId) ?? throw new Refusal(404, "关卡不存在");
        }

        UserLevelVo Vo(Level l, string avatar, int pass)
        {
            return new UserLevelVo { levelName = l.name, name = User(l.owner).info.username, avatar = avatar, levelurl = Url + "level/" + l.id, isfirstpass = pass, jackpot = l.jackpot, levelId = l.id };
        }

        IEnumerable<Play> Wins(int uid, int mode, bool won) { return Plays.Where(p => p.uid == uid && p.mode == mode && p.won == won); }

        int Praise(IEnumerable<Level> levels, bool won, DateTime since)
        {
            return Plays.Count(p => p.mode == 1 && p.won == won && p.at >= since && levels.Any(l => l.id == p.levelId));
        }

        IEnumerable<Level> LevelsOf(int uid) { return Levels.Values.Where(l => l.owner == uid).ToList(); }

        /// <summary>What an achievement counts (chart AchievementInfo): 1 adventure levels passed, 2 levels uploaded,
        /// 3 challenges won, 4 times the user's levels were challenged.</summary>
        int Plan(Account a, string achID)
        {
            int uid = a.info.id;
            switch (achID)
            {
                case "1": return a.info.officialNum;
                case "2": return LevelsOf(uid).Count();
                case "3": return Wins(uid, 1, true).Count();
                case "4": return Plays.Count(p => p.mode == 1 && LevelsOf(uid).Any(l => l.id == p.levelId));
                default: return 0;
            }
        }

        RankList Ranks()
        {
            List<Account> designers = Accounts.Where(a => LevelsOf(a.info.id).Any()).ToList();
            Func<Account, DateTime, UserPriseVO> designer = (a, since) => new UserPriseVO { userNikename = a.info.username, gamePraise = Praise(LevelsOf(a.info.id), true, since) + string.Empty, levelNum = LevelsOf(a.info.id).Count(), userId = a.info.id };
            RankList ranks = new RankList();
            ranks.listweek = designers.Select(a => designer(a, DateTime.Now.AddDays(-7))).OrderByDescending(v => int.Parse(v.gamePraise)).ToList();
            ranks.listconstructor = designers.Select(a => designer(a, DateTime.MinValue)).OrderByDescending(v => v.levelNum).ToList();
            ranks.listhistory = designers.Select(a => designer(a, DateTime.MinValue)).OrderByDescending(v => int.Parse(v.gamePraise)).ToList();
            ranks.listrist = Levels.Values.Select(l => new UserPriseVO
            {
                userNikename = User(l.owner).info.username, gamePraise = Praise(new[] { l }, true, DateTime.MinValue) + string.Empty, levelNum = LevelsOf(l.owner).Count(),
                gameName = l.name, gameTread = Praise(new[] { l }, false, DateTime.MinValue) + string.Empty, userId = l.owner
            }).OrderByDescending(v => int.Parse(v.gamePraise)).ToList();
            return ranks;
        }

        byte[] Answer(string path, MessageData req)
        {
            if (path.StartsWith("level/")) return LevelOf(int.Parse(path.Substring(6))).bytes;
            if (path.StartsWith("story/"))
            {
                byte[] map;
                return story.TryGetValue(int.Parse(path.Substring(6)), out map) ? map : throw new Refusal(404, "关卡不存在");
            }
            if (path == "asset/versions") return Versions.Count > 0 ? Reply(Versions) : throw new Refusal(404, "没有新的资源");
            if (path.StartsWith("asset/"))
            {
                byte[] package;
                return Packages.TryGetValue(path.Substring(6), out package) ? package : throw new Refusal(404, "没有这个资源包");
            }
            Account a;
            Level l;
            switch (path)
            {
                case "check_game_edition":
                    req.GetInt();
                    return req.GetString() == MainVersion ? Reply(string.Empty, string.Empty) : Reply(Url + "download/" + MainVersion, "发现新版本 " + MainVersion + "，请下载安装");
                case "login":
                    {
                        string device = req.GetString(), name = null, password = null;
                        try { name = req.GetString(); password = req.GetString(); } catch (IndexOutOfRangeException) { }
                        if (name != null)
                        {
                            // 账号登录：按用户名找账号、核对密码，设备转到这个账号
                            a = Accounts.Find(v => v.info.username == name && v.password == password) ?? throw new Refusal(400, "用户名或密码错误");
                            MoveDevice(a, device);
                            return Reply(a.info);
                        }
                        a = Accounts.Find(v => v.device == device);
                        if (a == null && device != string.Empty)
                        {
                            // 游客：第一次登录的设备得到一个游客账号
                            a = new Account { device = device, info = new UserInfo { id = nextUser, username = "游客" + nextUser++, gold = 1000, diamond = 10 } };
                            Accounts.Add(a);
                        }
                        return a == null ? new byte[] { 0 } : Reply(a.info);
                    }
                case "regist":
                    {
                        string name = req.GetString(), password = req.GetString(), device = req.GetString();
                        if (Accounts.Exists(v => v.info.username == name)) throw new Refusal(400, "用户名已存在");
                        a = new Account { password = password };
                        MoveDevice(a, device);
                        a.info = new UserInfo { id = nextUser++, username = name, gold = 1000, diamond = 10 };
                        Accounts.Add(a);
                        return Reply(a.info);
                    }
                case "get_verify_code":
                    a = UserByName(req.GetString());
                    a.verifyCode = new Random().Next(1000, 10000) + string.Empty;
                    Console.WriteLine("[server] verify code for " + a.info.username + ": " + a.verifyCode);
                    return Reply();
                case "verify_change_password":
                    a = UserByName(req.GetString());
                    if (a.verifyCode == null || req.GetString() != a.verifyCode) throw new Refusal(400, "验证码错误");
                    a.verifiedCode = a.verifyCode;
                    return Reply();
                case "change_password":
                    a = UserByName(req.GetString());
                    if (a.verifiedCode == null || a.verifiedCode != a.verifyCode) throw new Refusal(400, "请先验证");
                    a.password = req.GetString();
                    a.verifyCode = a.verifiedCode = null;
                    return Encoding.UTF8.GetBytes("1");
                case "bind_visitor_account":
                    {
                        a = User(req.GetInt());
                        string name = req.GetString();
                        if (Accounts.Exists(v => v.info.username == name && v != a)) throw new Refusal(400, "用户名已存在");
                        a.info.username = name;
                        a.password = req.GetString();
                        return Reply(a.info);
                    }
                case "syn_user_info":
                    return Reply(User(req.GetInt()).info);
                case "get_money_list":
                    return Reply(Goods);
                case "reset_nameAndhead":
                    {
                        int uid = req.GetInt();
                        a = Accounts.Find(v => v.info.id == uid);
                        if (a == null) return Reply(1);
                        a.info.username = req.GetString();
                        a.info.heard = req.GetString();
                        return Reply(0);
                    }
                case "get_advance_level":
                    {
                        a = User(req.GetInt());
                        LevelData ld = Chart(req.GetInt());
                        return Reply(new UserLevelVo { levelName = ld.LevelName, name = "官方", levelurl = Url + "story/" + ld.LevelID, isfirstpass = a.storyPassed.Contains(ld.LevelID) ? 1 : 0, levelId = ld.LevelID });
                    }
                case "before_advance_account_level":
                    {
                        a = User(req.GetInt());
                        LevelData ld = Chart(req.GetInt());
                        if ((ld.NeedCoinType == 0 ? a.info.gold : a.info.diamond) < ld.NeedCoinNum) return Reply(1);
                        if (ld.NeedCoinType == 0) a.info.gold -= ld.NeedCoinNum; else a.info.diamond -= ld.NeedCoinNum;
                        return Reply(0);
                    }
                case "get_challenge_level":
                    {
                        a = User(req.GetInt());
                        if (req.GetInt() == 1)
                        {
                            if (a.info.gold < 100) throw new Refusal(400, "金币不足");
                            a.info.gold -= 100;
                        }
                        int uid = a.info.id;
                        return Reply(Levels.Values.Where(v => v.owner != uid && !Wins(uid, 1, true).Any(p => p.levelId == v.id))
                            .OrderByDescending(v => v.id).Take(6).Select(v => Vo(v, User(v.owner).info.heard, 0)).ToList());
                    }
                case "check_challengeJackpot_level":
                    req.GetInt();
                    return Reply(LevelOf(req.GetInt()).jackpot);
                case "before_challengeAccounts_level":
                    {
                        a = User(req.GetInt());
                        l = LevelOf(req.GetInt());
                        int fee = l.jackpot / 10;
                        if (a.info.gold < fee) return Reply(1);
                        a.info.gold -= fee;
                        l.jackpot += fee;
                        return Reply(0);
                    }
                case "pass_advance_challenge_level":
                    {
                        a = User(req.GetInt());
                        Play play = new Play { uid = a.info.id, levelId = req.GetInt(), mode = req.GetInt(), time = req.GetInt(), at = DateTime.Now };
                        play.won = req.GetInt() == 0;
                        Plays.Add(play);
                        List<GameUserVo> best = Plays.Where(p => p.won && p.mode == play.mode && p.levelId == play.levelId).GroupBy(p => p.uid)
                            .Select(g => g.OrderBy(p => p.time).First()).OrderBy(p => p.time).ThenBy(p => p.at)
                            .Select(p => new GameUserVo { id = p.uid, name = User(p.uid).info.username, heard = User(p.uid).info.heard, num = p.time }).ToList();
                        int reward = 0;
                        if (play.won && play.mode == 0)
                        {
                            LevelData ld = Chart(play.levelId);
                            bool first = !a.storyPassed.Contains(ld.LevelID);
                            reward = first ? ld.FirstRewardCoinNum : ld.NormalRewardCoinNum;
                            if ((first ? ld.FirstRewardCoinType : ld.NormalRewardCoinType) == 0) a.info.gold += reward; else a.info.diamond += reward;
                            if (first) a.storyPassed.Add(ld.LevelID);
                            a.info.officialNum = Math.Max(a.info.officialNum, ChartManager.Instance.GetLevelData().IndexOf(ld) + 1);
                        }
                        else if (play.won)
                        {
                            l = LevelOf(play.levelId);
                            int rank = best.FindIndex(v => v.id == a.info.id);
                            reward = (int)(l.jackpot * (rank == 0 ? 0.3f : rank == 1 ? 0.25f : rank == 2 ? 0.2f : 0.15f));
                            l.jackpot -= reward;
                            l.state = 1;
                            a.info.gold += reward;
                        }
                        return Reply(best.Take(3).ToList(), reward);
                    }
                case "advance_design_challenge_levelrank":
                    {
                        int type = req.GetInt();
                        Func<Account, int> num = v => type == 0 ? v.info.gold : type == 1 ? LevelsOf(v.info.id).Count() : Plays.Count(p => p.mode == 1 && LevelsOf(v.info.id).Any(x => x.id == p.levelId));
                        return Reply(Accounts.OrderByDescending(num).Take(20).Select(v => new GameUserVo { id = v.info.id, name = v.info.username, heard = v.info.heard, num = num(v) }).ToList());
                    }
                case "get_rank_list":
                    return Reply(Ranks());
                case "search_user":
                    {
                        int sel = req.GetInt();
                        string text = req.GetString();
                        RankList ranks = Ranks();
                        List<UserPriseVO> list = sel == 1 ? ranks.listweek : sel == 2 ? ranks.listconstructor : sel == 3 ? ranks.listrist : ranks.listhistory;
                        return Reply(list.FindAll(v => v.userNikename.Contains(text) || (v.gameName != string.Empty && v.gameName.Contains(text))));
                    }
                case "get_user_levels":
                    return Reply(LevelsOf(req.GetInt()).Select(v => new RankUserLevel { gameName = v.name, praiseNum = Praise(new[] { v }, true, DateTime.MinValue), treatNum = Praise(new[] { v }, false, DateTime.MinValue), url = Url + "level/" + v.id }).ToList());
                case "achevement":
                    a = User(req.GetInt());
                    return Reply(ChartManager.Instance.GetAchievementInfo().Select(v => new NetAchevement { achId = int.Parse(v.achID), plan = Plan(a, v.achID), state = a.achClaimed.Contains(int.Parse(v.achID)) ? 1 : 0 }).ToList());
                case "get_achevement_reward":
                    {
                        a = User(req.GetInt());
                        int achId = req.GetInt();
                        AchievementInfo info = ChartManager.Instance.GetAchievementById(achId + string.Empty);
                        if (info == null || a.achClaimed.Contains(achId) || Plan(a, info.achID) < info.condition) return Reply(0);
                        a.achClaimed.Add(achId);
                        info.reward.ForEach(v => a.mail.Add(new EmailReward(int.Parse(v.itemID), v.num)));
                        return Reply(1);
                    }
                case "get_allevel":
                    {
                        int uid = req.GetInt(), index = req.GetInt(), page = req.GetInt();
                        IEnumerable<Level> levels = index == 0 ? LevelsOf(uid) : Levels.Values;
                        return Reply(levels.OrderBy(v => v.id).Skip((page - 1) * 10).Take(10).Select(v => Vo(v, v.uuid, v.state)).ToList());
                    }
                case "player_uploadchallenge_levellist":
                    a = User(req.GetInt());
                    return Reply(LevelsOf(a.info.id).Select(v => Vo(v, v.uuid, v.state)).ToList());
                case "upload_level":
                    {
                        UpLoadLevle up = new UpLoadLevle();
                        req.Pakcet2Object(up);
                        if (Levels.Values.Any(v => v.uuid == up.LUUID)) return Reply("2101");
                        a = Accounts.Find(v => v.info.id == up.uid);
                        EditSceneInfo map = new EditSceneInfo();
                        try { MessageData.CreateMessage(up.mapbytes.ToArray()).Pakcet2Object(map); }
                        catch (Exception) { return Reply("2102"); }
                        if (a == null || a.info.gold < up.jackpot) return Reply("2102");
                        a.info.gold -= up.jackpot;
                        l = new Level { id = nextLevel++, owner = a.info.id, jackpot = up.jackpot, uuid = up.LUUID, bytes = up.mapbytes.ToArray() };
                        l.name = up.LName != string.Empty ? up.LName : map.GetMetaValue("set_LevelName");
                        Levels[l.id] = l;
                        return Reply(l.id + string.Empty);
                    }
                case "edit_level":
                    {
                        UpLoadLevle up = new UpLoadLevle();
                        req.Pakcet2Object(up);
                        l = Levels.Values.FirstOrDefault(v => v.uuid == up.LUUID && v.owner == up.uid) ?? throw new Refusal(404, "关卡不存在");
                        l.bytes = up.mapbytes.ToArray();
                        return Reply(l.id + string.Empty);
                    }
                case "update_level_jackpot":
                    {
                        req.GetInt();
                        l = LevelOf(req.GetInt());
                        if (req.GetInt() == 1) l.jackpot = req.GetInt();
                        return Reply(0);
                    }
                case "delete_level":
                    {
                        int uid = req.GetInt(), levelId = req.GetInt(), index = req.GetInt();
                        if (!Levels.TryGetValue(levelId, out l) || (l.owner != uid && index != 1)) return Reply(1);
                        Levels.Remove(levelId);
                        return Reply(0);
                    }
                case "player_getgold":
                    a = User(req.GetInt());
                    l = LevelOf(req.GetInt());
                    if (l.owner != a.info.id || l.state != 1) return Reply(1);
                    a.info.gold += l.jackpot;
                    l.jackpot = 0;
                    l.state = 2;
                    return Reply(0);
                case "progress":
                    {
                        // MessageBundle struct "Daytask2": n = challenges won today, list = the rewards at 5, 10 and 20 (value 1 = claimed)
                        int uid = req.GetInt();
                        MessageData msg = new MessageData();
                        msg.AddString("Daytask2");
                        msg.AddShort(2);
                        msg.AddString("n");
                        msg.AddShort(0);
                        msg.AddInt(Wins(uid, 1, true).Count(p => p.at.Date == DateTime.Today));
                        msg.AddString("list");
                        msg.AddShort(1);
                        msg.AddShort(3);
                        foreach (int key in new[] { 5, 10, 20 })
                        {
                            msg.AddShort(2);
                            msg.AddString("key");
                            msg.AddShort(0);
                            msg.AddInt(key);
                            msg.AddString("value");
                            msg.AddShort(0);
                            msg.AddInt(0);
                        }
                        return msg.ToDataBytes();
                    }
                default:
                    throw new Refusal(404, "没有这个接口 " + path);
            }
        }
    }
}
