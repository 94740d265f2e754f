// Stand-in for the game server: a plain stand-in, not a rebuilt server. It keeps its players in
// memory (and in the server's data folder, for the next start) and answers the game calls in the envelope
// {"server_time","authenticity_token","error_id","message"}; a call that names what changes
// changes the player, and what a call reads comes from the player. The session is the
// authenticity_token: each answer hands out a new one, bound to the player of the call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace GameServerStandIn
{
    sealed class RuleError : Exception
    {
        public readonly int Id;
        public RuleError(int id) { Id = id; }
    }

    sealed record CarMaster(int Id, int Model, int Sub, int Maker, int Rarity, int Rp, int System, int Power, int Dash,
        int Handling, int Nitro, int Fuel, int GradeUp, int Material, int SalePrice, int SaleMedal, int BuyMedal)
    {
        public string NameId => "30000" + Id;
        public string MakerNameId => "31000000" + Maker;
    }

    sealed record PartMaster(int Id, int Type, int Size, int Rarity, int Power, int Handling, int Dash, int Nitro,
        int Fuel, int MaxLevel, int SalePrice)
    {
        public string NameId => "320000" + Id;
        public string SetumeiId => "321000" + Id;
    }

    sealed record Rival(string UserId, string NameId, string Name, int Level, int CarId, int UseGasoline);

    sealed class Car
    {
        public CarMaster M;
        public int HaveId, Aichaku = 1, AichakuXp, MaxSpeed, MaxSpeed100, Wheel, Neon, Color, Wing, Aero, DressUpCarId;
        public bool RemoveSticker, Favorite;
        public DateTime GetDate;
        public DateTime? AttachAt;
        public Part[] Slots = new Part[GameState.SlotTypes.Length];
    }

    sealed class Part
    {
        public PartMaster M;
        public int HaveId, Level = 1, KyokaDo;
        public bool Active, Favorite;
        public Car Car;
        public DateTime GetDate, SetDate;
        public int Duration => 60 * M.Size;
    }

    sealed class Player
    {
        public string UserId, Pass, Name, PlayerId;
        public int Language, Level = 1, Xp, Coin = 10000, Gold = 100, Medal = 10, Gasoline = 10, GasolineMax = 10;
        public int MyCar, Avatar, TankL = 2, TankS = 3, Tickets = 1, WinStreak, NextId = 1;
        public bool CanTweet = true, CanFacebook = true;
        public DateTime GasolineAt;
        public float BestTime;
        public List<Car> Garage = new List<Car>(), Box = new List<Car>();
        public List<Part> Parts = new List<Part>();
        public Dictionary<string, int[]> RivalRecord = new Dictionary<string, int[]>();
        public Dictionary<string, JsonObject> Purchases = new Dictionary<string, JsonObject>();
        public HashSet<string> Orders = new HashSet<string>(), AfterIds = new HashSet<string>();
        public (string Id, string Kind, Rival Rival, int Use, bool Started) Race;
    }

    // The saved state names a master by its id.
    sealed class ByIdConverter<T>(Func<T, string> id, T[] all) : JsonConverter<T>
    {
        public override T Read(ref Utf8JsonReader r, Type t, JsonSerializerOptions o) { string s = r.GetString(); return all.First(x => id(x) == s); }
        public override void Write(Utf8JsonWriter w, T value, JsonSerializerOptions o) => w.WriteStringValue(id(value));
    }

    sealed class GameState
    {
        // Car slot types as the client numbers CarSlotType (Engine..Nitro = 1..5, Free1 = 6, Free2 = 7),
        // part types as PartsSlotType (Engine..Nitro = 1..5, Free = 6); sizes per slot.
        internal static readonly int[] SlotTypes = { 1, 2, 3, 4, 5, 6, 7 };
        static readonly int[] SlotSizes = { 3, 3, 3, 2, 2, 2, 2 };
        const int GarageLimit = 10, BoxLimit = 20, GasolineInterval = 300, PartsCost = 100, SnsGasoline = 5;
        static readonly string[] NgWords = { "ngword" };

        static readonly CarMaster[] Cars =
        {
            new CarMaster(1001, 1, 0, 1, 1, 120, 1, 3, 3, 3, 2, 2, 1002, 1001, 500, 1, 3),
            new CarMaster(1002, 1, 1, 1, 2, 200, 1, 5, 4, 4, 3, 2, 0, 0, 1500, 3, 0),
            new CarMaster(2001, 2, 0, 2, 1, 110, 2, 2, 4, 3, 2, 1, 2002, 2001, 400, 1, 3),
            new CarMaster(2002, 2, 1, 2, 2, 190, 2, 4, 5, 4, 3, 1, 0, 0, 1400, 3, 0),
            new CarMaster(3001, 3, 0, 2, 3, 300, 3, 6, 6, 5, 4, 3, 0, 0, 3000, 5, 10),
        };
        static readonly PartMaster[] PartsMaster =
        {
            new PartMaster(501, 1, 2, 1, 2, 0, 1, 0, 0, 5, 200),
            new PartMaster(502, 2, 2, 1, 0, 0, 2, 0, 0, 5, 200),
            new PartMaster(503, 3, 2, 1, 0, 2, 0, 0, 0, 5, 200),
            new PartMaster(504, 4, 1, 1, 1, 0, 1, 0, 0, 5, 150),
            new PartMaster(505, 5, 1, 1, 0, 0, 0, 2, 0, 5, 150),
            new PartMaster(506, 6, 1, 1, 0, 1, 0, 0, 0, 5, 100),
        };
        static readonly Rival[] Rivals =
        {
            new Rival("rival01", "340000001", "Kei", 3, 2001, 1),
            new Rival("rival02", "340000002", "Mika", 5, 1002, 1),
            new Rival("rival03", "340000003", "Ren", 8, 3001, 1),
        };
        static readonly (string Product, int Gold, int Jpy)[] GoldProducts = { ("gold_100", 100, 120), ("gold_550", 550, 600) };

        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        readonly GameServer server;
        readonly object gate = new object();
        static readonly JsonSerializerOptions StateOptions = new JsonSerializerOptions { IncludeFields = true, ReferenceHandler = ReferenceHandler.Preserve,
            Converters = { new ByIdConverter<CarMaster>(c => c.Id.ToString(), Cars), new ByIdConverter<PartMaster>(p => p.Id.ToString(), PartsMaster),
                new ByIdConverter<Rival>(r => r.UserId, Rivals) } };
        Dictionary<string, Player> users = new Dictionary<string, Player>();
        readonly Dictionary<string, Player> tokens = new Dictionary<string, Player>();
        readonly Dictionary<string, (string Name, int Language, Player Player)> verifies = new Dictionary<string, (string, int, Player)>();
        readonly Dictionary<string, (bool Open, Func<JsonObject, JsonObject> Call)> calls;
        Player current, last;
        DateTime now;
        string path, saved;
        int userCount;

        internal GameState(GameServer server)
        {
            this.server = server;
            calls = new Dictionary<string, (bool, Func<JsonObject, JsonObject>)>();
            void Open(string path, Func<JsonObject, JsonObject> f) => calls[path] = (true, f);
            void Add(string path, Func<JsonObject, JsonObject> f) => calls[path] = (false, f);
            // start and users
            Open("top/get_api_url", GetApiUrl);
            Open("users/register", Register);
            Open("users/verify", Verify);
            Open("users/login", Login);
            Add("users/get_base", m => WithCars(BaseJson(P)));
            Add("push_notification/register", m => new JsonObject());
            // cars
            Add("user_cars/get_grade_up_car_info", m => new JsonObject { ["rarities"] = new JsonArray(
                new[] { 1, 2, 3 }.Select(r => (JsonNode)new JsonObject { ["rarity"] = r, ["price"] = GradeUpPrice(r) }).ToArray()) });
            Add("user_cars/grade_up_car", GradeUp);
            Add("user_cars/get_car_box_cars", m => new JsonObject {
                ["have_cars_num"] = P.Garage.Count, ["have_cars_limit"] = GarageLimit,
                ["car_box_cars_num"] = P.Box.Count, ["car_box_cars_limit"] = BoxLimit,
                ["_PLAYER_CARS"] = CarsJson(P.Garage), ["car_box_cars"] = CarsJson(P.Box) });
            Add("user_cars/swap_cars", SwapCars);
            // sales
            Add("sales/sale_cars_info", m => new JsonObject { ["coin"] = P.Coin, ["medal"] = P.Medal, ["cars"] = CarsJson(P.Garage) });
            Add("sales/sale_cars", m => SellCars(m, false));
            Add("sales/sale_medal_cars", m => SellCars(m, true));
            Add("sales/get_buy_medal_car_info", m => new JsonObject {
                ["medal"] = P.Medal, ["have_cars_num"] = P.Garage.Count, ["have_cars_limit"] = GarageLimit,
                ["cars"] = new JsonArray(Cars.Where(c => c.BuyMedal > 0).Select(c => (JsonNode)OfferJson(c)).ToArray()) });
            Add("sales/buy_medal_cars", BuyMedalCars);
            Add("sales/sale_parts_info", m => new JsonObject { ["coin"] = P.Coin, ["parts"] = PartsJson(P.Parts) });
            Add("sales/sale_parts", SellParts);
            // dress up
            Add("car_dress_ups/get_dress_up_info", DressUpInfo);
            Add("car_dress_ups/set_dress_up", SetDressUp);
            Add("car_dress_ups/set_color", m => { var c = MyCar(); c.Color = Index(m, "color_index", 8); return new JsonObject(); });
            Add("car_dress_ups/set_wing_aero", m => { var c = MyCar(); c.Wing = c.Aero = Index(m, "wing_aero_index", 3);
                return new JsonObject { ["wing_index"] = c.Wing, ["aero_index"] = c.Aero }; });
            Add("car_dress_ups/set_wheel", m => { var c = MyCar(); c.Wheel = Index(m, "wheel_id", 4); return new JsonObject(); });
            Add("unknown", m => { var c = MyCar(); c.Neon = Index(m, "id", 4); return new JsonObject(); });
            Add("car_dress_ups/set_sticker", m => { MyCar().RemoveSticker = B(m, "remove_sticker"); return new JsonObject(); });
            // parts
            Add("user_parts/get_slot_parts", m => new JsonObject { ["parts"] = PartsJson(P.Parts.Where(p => p.M.Type == I(m, "parts_slot_type"))) });
            Add("user_parts/get_all_parts", m => new JsonObject { ["coin"] = P.Coin, ["parts_cost"] = PartsCost, ["parts"] = PartsJson(P.Parts) });
            Add("user_parts/attach_parts", AttachParts);
            Add("user_parts/detach_parts", DetachParts);
            Add("user_parts/power_up_parts", PowerUp);
            Add("user_parts/set_favorite_parts", m => { var p = FindPart(I(m, "have_id")); p.Favorite = B(m, "is_favorite");
                return new JsonObject { ["have_id"] = p.HaveId, ["favorite_flag"] = p.Favorite }; });
            Add("user_items/max_tuning_parts", MaxTuning);
            Add("user_items/all_detach_parts", m => { var c = MyCar(); foreach (var p in c.Slots.Where(p => p != null).ToArray()) Detach(p);
                return new JsonObject { ["car"] = CarJson(c) }; });
            Add("user_items/get_parts_activate_ticket_num", m => new JsonObject { ["ticket_num"] = P.Tickets });
            Add("user_items/use_parts_activate_ticket", UseTicket);
            // items, avatar
            Add("user_items/get_gasolines_info", m => new JsonObject {
                ["gasoline"] = Gas(P), ["gasoline_max"] = P.GasolineMax, ["item_gasoline_num"] = P.TankL,
                ["item_gasoline_half_num"] = P.TankS, ["nitro_num"] = 3,
                ["can_post_twitter"] = P.CanTweet ? 1 : 0, ["can_post_facebook"] = P.CanFacebook ? 1 : 0 });
            Add("user_items/use_gasoline", m => UseTank(true));
            Add("user_items/use_gasoline_half", m => UseTank(false));
            Add("user_items/sns_contribution", SnsContribution);
            Add("avatars/select_avatar", m => { P.Avatar = I(m, "avatar_id"); return new JsonObject(); });
            // battles and races
            Add("pvp_battle/target_user_list", m => new JsonObject { ["winning_streak"] = P.WinStreak,
                ["opponents"] = new JsonArray(Rivals.Select(r => (JsonNode)RivalJson(r)).ToArray()) });
            Add("races/*_ready2", RaceReady);
            Add("races/*_start", RaceStart);
            Add("races/*_result", RaceResult);
            // shops
            Add("shops/get_golds_info", m => new JsonObject { ["golds"] = new JsonArray(GoldProducts.Select(g => (JsonNode)new JsonObject {
                ["product_id"] = g.Product, ["gold"] = g.Gold, ["jpy"] = g.Jpy, ["can_buy"] = true }).ToArray()),
                ["monthly_limit"] = 0, ["payment"] = 0 });
            Add("shops/buy_gold", BuyGold);
            Add("shops/verify_buy_gold", VerifyBuyGold);
            Add("shops/verify_after_buy_gold", m => new JsonObject { ["result"] = P.AfterIds.Remove(S(m, "request_id") ?? "") ? 1 : 2 });
        }

        Player P => current ?? throw new RuleError(GameServer.ErrorSession);

        // The players, kept as JSON in the data folder after each call that changes them.
        string StateFile => server.DataFolder == null ? null : Path.Combine(server.DataFolder, "game-server.json");

        internal void Load()
        {
            if (StateFile == null || !File.Exists(StateFile)) return;
            users = JsonSerializer.Deserialize<Dictionary<string, Player>>(saved = File.ReadAllText(StateFile), StateOptions);
            userCount = users.Count;
        }

        void Save()
        {
            string json = StateFile == null ? null : JsonSerializer.Serialize(users, StateOptions);
            if (json == saved) return;
            Directory.CreateDirectory(server.DataFolder);
            File.WriteAllText(StateFile, saved = json);
        }

        internal (int status, string json) Handle(string path, string body)
        {
            JsonObject req;
            try { req = JsonNode.Parse(body) as JsonObject; }
            catch (JsonException) { return (400, null); }
            string route = path;
            if (path.StartsWith("races/"))
                foreach (var end in new[] { "_ready2", "_start", "_result" })
                    if (path.EndsWith(end)) route = "races/*" + end;
            if (req == null || !calls.TryGetValue(route, out var call)) return (404, null);
            var m = req["message"] as JsonObject ?? new JsonObject();
            lock (gate)
            {
                now = server.Now;
                this.path = path;
                string token = S(req, "authenticity_token");
                current = token != null && tokens.TryGetValue(token, out var p) ? p : null;
                int error = 0;
                JsonNode message;
                try
                {
                    if (server.Maintenance) throw new RuleError(GameServer.MaintenanceErrorId);
                    if (!call.Open && current == null) throw new RuleError(GameServer.ErrorSession);
                    string before = current == null ? null : BaseJson(current).ToJsonString();
                    var msg = call.Call(m);
                    if (current != null && !call.Open && BaseJson(current).ToJsonString() != before) msg["_GET_BASE"] = BaseJson(current);
                    message = msg;
                }
                catch (RuleError e) { error = e.Id; message = new JsonObject(); }
                Save();
                if (current != null) last = current;
                server.Log?.Invoke("server> " + path + (current != null ? " (user " + current.UserId + ")" : "") + ": error_id " + error);
                string newToken = NewId();
                tokens[newToken] = current;
                var answer = new JsonObject
                {
                    ["server_time"] = now.ToString("yyyy-MM-dd HH:mm:ss"),
                    ["authenticity_token"] = newToken,
                    ["error_id"] = error,
                    ["message"] = message,
                };
                return (200, answer.ToJsonString(JsonOptions));
            }
        }

        internal JsonObject Snapshot()
        {
            lock (gate)
            {
                var p = last;
                if (p == null) return null;
                now = server.Now;
                return new JsonObject
                {
                    ["user_id"] = p.UserId, ["base"] = BaseJson(p), ["cars"] = CarsJson(p.Garage), ["car_box"] = CarsJson(p.Box),
                    ["parts"] = PartsJson(p.Parts), ["avatar_id"] = p.Avatar,
                    ["items"] = new JsonObject { ["GasTankL"] = p.TankL, ["GasTankS"] = p.TankS, ["PartsTicket"] = p.Tickets },
                };
            }
        }

        internal void SetGasoline(int gasoline)
        {
            lock (gate)
            {
                last.Gasoline = gasoline;
                last.GasolineAt = server.Now;
            }
        }

        // ---- start and users ----

        JsonObject GetApiUrl(JsonObject m) => new JsonObject
        {
            ["is_current_version"] = true,
            ["is_old_version"] = false,
            ["version_info"] = new JsonObject
            {
                ["proto_ver"] = 0, ["platform_id"] = 2, ["app_ver"] = "1.8.1",
                ["server_url"] = "localhost", ["s3_url"] = "localhost", ["update_url"] = "", ["in_review"] = 0,
            },
        };

        JsonObject Register(JsonObject m)
        {
            string name = S(m, "name") ?? "";
            if (name.Length < 1 || name.Length > 10) throw new RuleError(GameServer.ErrorNicknameLength);
            string id = NewId();
            verifies[id] = (name, I(m, "language"), null);
            return new JsonObject { ["verify_id"] = id };
        }

        JsonObject Verify(JsonObject m)
        {
            string id = S(m, "verify_id") ?? "";
            if (!verifies.TryGetValue(id, out var v)) throw new RuleError(GameServer.ErrorBadRequest);
            if (NgWords.Any(w => v.Name.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)) throw new RuleError(GameServer.ErrorNicknameWord);
            var p = v.Player ?? NewPlayer(v.Name, v.Language);
            verifies[id] = (v.Name, v.Language, p);
            return new JsonObject { ["status"] = 0, ["user_id"] = p.UserId, ["passphrase"] = p.Pass };
        }

        JsonObject Login(JsonObject m)
        {
            if (!users.TryGetValue(S(m, "user_id") ?? "", out var p) || p.Pass != S(m, "passphrase")) throw new RuleError(GameServer.ErrorLogin);
            current = p;
            return WithCars(new JsonObject
            {
                ["name"] = p.Name, ["language"] = p.Language, ["tutorial_phase"] = 0, ["player_id"] = p.PlayerId,
                ["_GET_BASE"] = BaseJson(p),
            });
        }

        Player NewPlayer(string name, int language)
        {
            int n = ++userCount;
            var p = new Player { UserId = (10000000 + n).ToString(), Pass = NewId(), PlayerId = (50000000 + n).ToString(),
                Name = name, Language = language, GasolineAt = now };
            foreach (int id in new[] { 1001, 1001, 2001, 2001 }) p.Garage.Add(NewCar(p, Cars.First(c => c.Id == id)));
            p.Box.Add(NewCar(p, Cars.First(c => c.Id == 2001)));
            p.MyCar = p.Garage[0].HaveId;
            p.Garage[2].Favorite = true;
            foreach (int id in new[] { 501, 501, 501, 502, 503, 504, 505, 506, 506 })
                p.Parts.Add(new Part { M = PartsMaster.First(x => x.Id == id), HaveId = p.NextId++, GetDate = now });
            users[p.UserId] = p;
            return p;
        }

        Car NewCar(Player p, CarMaster m) => new Car { M = m, HaveId = p.NextId++, DressUpCarId = m.Id, GetDate = now };

        // ---- cars ----

        static int GradeUpPrice(int rarity) => 1000 * rarity * rarity;

        JsonObject GradeUp(JsonObject m)
        {
            var b = GarageCar(I(m, "base_car_have_id"));
            var mat = GarageCar(I(m, "material_car_have_id"));
            if (b == mat || b.M.GradeUp == 0 || mat.M.Id != b.M.Material) throw new RuleError(GameServer.ErrorBadRequest);
            Pay(GradeUpPrice(b.M.Rarity), 0);
            bool wasMy = P.MyCar == b.HaveId || P.MyCar == mat.HaveId;
            RemoveCar(b);
            RemoveCar(mat);
            var n = NewCar(P, Cars.First(c => c.Id == b.M.GradeUp));
            P.Garage.Add(n);
            if (wasMy) P.MyCar = n.HaveId;
            return new JsonObject { ["coin"] = P.Coin, ["mycar_have_id"] = P.MyCar,
                ["lost_car_have_ids"] = new JsonArray(b.HaveId, mat.HaveId), ["new_car"] = CarJson(n) };
        }

        JsonObject SwapCars(JsonObject m)
        {
            var toBox = Ints(m, "garage_car_ids").Select(GarageCar).Distinct().ToList();
            var toGarage = Ints(m, "car_box_car_ids").Select(id => P.Box.FirstOrDefault(c => c.HaveId == id) ?? throw new RuleError(GameServer.ErrorBadRequest)).Distinct().ToList();
            if (toBox.Any(c => c.HaveId == P.MyCar)) throw new RuleError(GameServer.ErrorBadRequest);
            if (P.Garage.Count - toBox.Count + toGarage.Count > GarageLimit || P.Box.Count + toBox.Count - toGarage.Count > BoxLimit)
                throw new RuleError(GameServer.ErrorLimit);
            foreach (var c in toBox) { P.Garage.Remove(c); P.Box.Add(c); }
            foreach (var c in toGarage) { P.Box.Remove(c); P.Garage.Add(c); }
            return new JsonObject { ["car_box_cars"] = CarsJson(toBox) };
        }

        // ---- sales ----

        JsonObject SellCars(JsonObject m, bool medal)
        {
            var sold = Ints(m, "car_have_ids").Select(GarageCar).Distinct().ToList();
            if (sold.Count == 0 || sold.Any(c => c.HaveId == P.MyCar)) throw new RuleError(GameServer.ErrorBadRequest);
            foreach (var c in sold)
            {
                RemoveCar(c);
                if (medal) P.Medal += c.M.SaleMedal; else P.Coin += c.M.SalePrice;
            }
            var r = new JsonObject { ["cars"] = CarsJson(P.Garage) };
            if (medal) r["medal"] = P.Medal; else r["coin"] = P.Coin;
            return r;
        }

        JsonObject BuyMedalCars(JsonObject m)
        {
            var bought = Ints(m, "car_ids").Select(id => Cars.FirstOrDefault(c => c.Id == id && c.BuyMedal > 0) ?? throw new RuleError(GameServer.ErrorBadRequest)).ToList();
            if (bought.Count == 0) throw new RuleError(GameServer.ErrorBadRequest);
            if (P.Garage.Count + bought.Count > GarageLimit) throw new RuleError(GameServer.ErrorLimit);
            Pay(0, bought.Sum(c => c.BuyMedal));
            foreach (var c in bought) P.Garage.Add(NewCar(P, c));
            return new JsonObject { ["medal"] = P.Medal, ["have_cars_num"] = P.Garage.Count, ["have_cars_limit"] = GarageLimit, ["cars"] = CarsJson(P.Garage) };
        }

        JsonObject SellParts(JsonObject m)
        {
            var sold = Ints(m, "parts_have_ids").Select(FindPart).Distinct().ToList();
            if (sold.Count == 0 || sold.Any(p => p.Car != null)) throw new RuleError(GameServer.ErrorBadRequest);
            foreach (var p in sold)
            {
                P.Coin += SalePrice(p);
                RemovePart(p);
            }
            return new JsonObject { ["coin"] = P.Coin, ["parts"] = PartsJson(P.Parts) };
        }

        // ---- dress up ----

        JsonObject DressUpInfo(JsonObject m) => new JsonObject
        {
            ["color_ids"] = ColorIds(),
            ["wheels"] = new JsonArray(Enumerable.Range(1, 3).Select(i => (JsonNode)new JsonObject { ["wheel_id"] = i,
                ["maker_icon_path"] = "img/wheel/maker_" + i + ".png", ["wheel_logo_path"] = "img/wheel/logo_" + i + ".png",
                ["wheel_icon_path"] = "img/wheel/wheel_" + i + ".png" }).ToArray()),
            ["neons"] = new JsonArray(Enumerable.Range(1, 3).Select(i => (JsonNode)new JsonObject { ["logo_path"] = "img/neon/logo_" + i + ".png",
                ["icon_path"] = "img/neon/neon_" + i + ".png", ["id"] = i }).ToArray()),
        };

        static JsonArray ColorIds() => new JsonArray(Enumerable.Range(0, 8).Select(i => (JsonNode)i).ToArray());

        JsonObject SetDressUp(JsonObject m)
        {
            int carId = I(m, "car_id", -1);
            var c = carId <= 0 ? MyCar() : GarageCar(carId);
            int dressUp = I(m, "dress_up_car_id", -1), color = I(m, "color_index", -1), wingAero = I(m, "wing_aero_index", -1), wheel = I(m, "wheel_id", -1);
            if (dressUp >= 0 && dressUp != c.M.Id) throw new RuleError(GameServer.ErrorBadRequest);
            if (color >= 8 || wingAero >= 3 || wheel >= 4) throw new RuleError(GameServer.ErrorBadRequest);
            if (dressUp >= 0) c.DressUpCarId = dressUp;
            if (color >= 0) c.Color = color;
            if (wingAero >= 0) c.Wing = c.Aero = wingAero;
            if (wheel >= 0) c.Wheel = wheel;
            c.RemoveSticker = B(m, "remove_sticker");
            return new JsonObject { ["color_ids"] = ColorIds() };
        }

        // ---- parts ----

        JsonObject AttachParts(JsonObject m)
        {
            var car = MyCar();
            var part = FindPart(I(m, "have_id"));
            int slot = Array.IndexOf(SlotTypes, I(m, "car_slot_type"));
            int partSlot = slot < 0 ? -1 : Math.Min(SlotTypes[slot], 6);
            if (slot < 0 || part.M.Type != partSlot || part.M.Size > SlotSizes[slot]) throw new RuleError(GameServer.ErrorBadRequest);
            var from = part.Car;
            if (car.Slots[slot] == part) return new JsonObject { ["cars"] = new JsonArray(CarJson(car)) };
            if (from != null) Detach(part);
            if (car.Slots[slot] != null) Detach(car.Slots[slot]);
            Attach(car, slot, part);
            var cars = new JsonArray(CarJson(car));
            if (from != null && from != car) cars.Add(CarJson(from));
            return new JsonObject { ["cars"] = cars };
        }

        JsonObject DetachParts(JsonObject m)
        {
            var part = FindPart(I(m, "have_id"));
            var car = part.Car ?? throw new RuleError(GameServer.ErrorBadRequest);
            Detach(part);
            return new JsonObject { ["car"] = CarJson(car) };
        }

        JsonObject PowerUp(JsonObject m)
        {
            var b = FindPart(I(m, "base_parts_have_id"));
            var mats = Ints(m, "material_parts_have_ids").Select(FindPart).Distinct().ToList();
            if (mats.Count == 0 || mats.Contains(b) || b.Level >= b.M.MaxLevel) throw new RuleError(GameServer.ErrorBadRequest);
            Pay(PartsCost * mats.Count, 0);
            foreach (var x in mats)
            {
                b.KyokaDo += 10 * x.M.Rarity * x.Level;
                RemovePart(x);
            }
            while (b.Level < b.M.MaxLevel && b.KyokaDo >= KyokaNext(b)) { b.KyokaDo -= KyokaNext(b); b.Level++; }
            if (b.Level >= b.M.MaxLevel) b.KyokaDo = 0;
            var my = P.Garage.FirstOrDefault(c => c.HaveId == P.MyCar);
            return new JsonObject { ["coin"] = P.Coin, ["parts_cost"] = PartsCost, ["parts"] = PartsJson(P.Parts), ["mycar"] = my == null ? null : CarJson(my) };
        }

        JsonObject MaxTuning(JsonObject m)
        {
            var car = MyCar();
            for (int i = 0; i < SlotTypes.Length; i++)
            {
                if (car.Slots[i] != null) continue;
                var best = P.Parts.Where(p => p.Car == null && p.M.Type == Math.Min(SlotTypes[i], 6) && p.M.Size <= SlotSizes[i])
                    .OrderByDescending(p => Stat(p, p.M.Power) + Stat(p, p.M.Handling) + Stat(p, p.M.Dash) + Stat(p, p.M.Nitro)).FirstOrDefault();
                if (best != null) Attach(car, i, best);
            }
            return new JsonObject { ["cars"] = CarsJson(P.Garage) };
        }

        JsonObject UseTicket(JsonObject m)
        {
            var car = MyCar();
            if (P.Tickets <= 0) throw new RuleError(GameServer.ErrorItem);
            Settle(car);
            var pending = car.Slots.Where(p => p != null && !p.Active).ToList();
            if (pending.Count > 0)
            {
                P.Tickets--;
                foreach (var p in pending) p.Active = true;
                car.AttachAt = null;
            }
            return new JsonObject { ["status"] = pending.Count > 0 ? 0 : 1, ["mycar"] = CarJson(car) };
        }

        // Activation runs one part after another in set order from car.AttachAt: finished parts become
        // active and AttachAt moves past them, as the client counts the remaining times.
        void Settle(Car car)
        {
            if (car.AttachAt == null) return;
            var pending = car.Slots.Where(p => p != null && !p.Active).OrderBy(p => p.SetDate).ToList();
            foreach (var p in pending)
            {
                if ((now - car.AttachAt.Value).TotalSeconds < p.Duration) return;
                car.AttachAt = car.AttachAt.Value.AddSeconds(p.Duration);
                p.Active = true;
            }
            car.AttachAt = null;
        }

        // A part set into a slot starts activating after the parts already waiting on that car.
        void Attach(Car car, int slot, Part p)
        {
            Settle(car);
            if (car.AttachAt == null) car.AttachAt = now;
            car.Slots[slot] = p;
            p.Car = car;
            p.SetDate = now;
            p.Active = false;
        }

        void Detach(Part p)
        {
            var car = p.Car;
            if (car == null) return;
            Settle(car);
            car.Slots[Array.IndexOf(car.Slots, p)] = null;
            p.Car = null;
            p.Active = false;
            if (!car.Slots.Any(x => x != null && !x.Active)) car.AttachAt = null;
        }

        // ---- items ----

        // A large tank fills up the gasoline, a small one adds 40% of the maximum (HCUseItemScript's item names).
        JsonObject UseTank(bool large)
        {
            int gas = Gas(P);
            if ((large ? P.TankL : P.TankS) <= 0) throw new RuleError(GameServer.ErrorItem);
            if (large) P.TankL--; else P.TankS--;
            P.Gasoline = Math.Max(gas, Math.Min(P.GasolineMax, gas + (large ? P.GasolineMax : P.GasolineMax * 2 / 5)));
            return new JsonObject { ["gasoline"] = P.Gasoline };
        }

        JsonObject SnsContribution(JsonObject m)
        {
            int gas = Gas(P);
            bool twitter = I(m, "type") == 0;
            if (twitter ? P.CanTweet : P.CanFacebook)
            {
                if (twitter) P.CanTweet = false; else P.CanFacebook = false;
                P.Gasoline = Math.Max(gas, Math.Min(P.GasolineMax, gas + SnsGasoline));
            }
            return new JsonObject { ["gasoline"] = P.Gasoline };
        }

        // Gasoline recovers one unit per GasolineInterval seconds up to the maximum.
        int Gas(Player p)
        {
            if (p.Gasoline >= p.GasolineMax) { p.GasolineAt = now; return p.Gasoline; }
            int units = (int)((now - p.GasolineAt).TotalSeconds / GasolineInterval);
            if (units <= 0) return p.Gasoline;
            p.Gasoline = Math.Min(p.GasolineMax, p.Gasoline + units);
            p.GasolineAt = p.Gasoline >= p.GasolineMax ? now : p.GasolineAt.AddSeconds(units * GasolineInterval);
            return p.Gasoline;
        }

        // ---- battles and races ----

        JsonObject RivalJson(Rival r)
        {
            P.RivalRecord.TryGetValue(r.UserId, out var rec);
            var c = Cars.First(x => x.Id == r.CarId);
            return new JsonObject
            {
                ["user_id"] = r.UserId, ["name"] = r.Name, ["level"] = r.Level, ["comment"] = "Let's race!",
                ["battle_count"] = rec?[0] ?? 0, ["win"] = rec?[1] ?? 0, ["use_gasoline"] = r.UseGasoline,
                ["get_xp"] = RaceXp(true), ["get_coin"] = RaceCoin(true),
                ["car"] = new JsonObject { ["name_id"] = c.NameId, ["icon_path"] = IconPath(c), ["rarity"] = c.Rarity.ToString(), ["rp"] = c.Rp },
            };
        }

        static int RaceXp(bool win) => win ? 30 : 10;
        static int RaceCoin(bool win) => win ? 300 : 100;

        JsonObject RaceReady(JsonObject m)
        {
            var car = MyCar();
            string kind = Kind("_ready2");
            Rival rival = Rivals[0];
            int use = rival.UseGasoline;
            if (kind == "pvp_battle" || kind == "challenge_battle")
            {
                rival = Rivals.FirstOrDefault(r => r.UserId == S(m, "target_user_id"));
                if (rival == null) return new JsonObject { ["status"] = 2, ["gasoline"] = Gas(P) };
                use = rival.UseGasoline;
            }
            else if (kind == "week_mission")
            {
                int difficulty = Math.Max(0, I(m, "difficulty"));
                rival = Rivals[Math.Min(difficulty, Rivals.Length - 1)];
                use = 1 + difficulty;
            }
            if (Gas(P) < use) return new JsonObject { ["status"] = 1, ["gasoline"] = P.Gasoline };
            P.Race = (NewId(), kind, rival, use, false);
            var rc = new Car { M = Cars.First(c => c.Id == rival.CarId), DressUpCarId = rival.CarId, GetDate = now };
            var r = new JsonObject
            {
                ["status"] = 0, ["gasoline"] = P.Gasoline, ["race_id"] = P.Race.Id, ["course_id"] = 1, ["player_side"] = 0,
                ["scenario_id"] = null, ["bgm_id"] = 1, ["unlock_nitro"] = true,
                ["player"] = new JsonObject
                {
                    ["name"] = P.Name, ["level"] = P.Level, ["achievement_name_id"] = "330000001",
                    ["avatar_icon_path"] = "img/avatar/avatar_" + P.Avatar + ".png", ["social_icon_url"] = "",
                    ["drift_ultimate_probability"] = 10, ["nitro_num"] = 3, ["race"] = RaceParams(), ["car"] = CarJson(car),
                    ["stage_best_time"] = P.BestTime, ["max_speed"] = car.MaxSpeed, ["max_speed_time_100"] = car.MaxSpeed100 / 1000f,
                },
                ["opponent"] = new JsonObject
                {
                    ["name_id"] = rival.NameId, ["name"] = rival.Name, ["level"] = rival.Level, ["achievement_name_id"] = "330000001",
                    ["avatar_icon_path"] = "img/avatar/avatar_0.png", ["social_icon_url"] = "", ["car"] = CarJson(rc),
                    ["drift_ultimate_probability"] = 10, ["nitro_num"] = 3, ["race"] = RaceParams(), ["ghost_data"] = server.OpponentGhostData,
                },
            };
            if (kind == "story_mission") r["story_mission"] = new JsonObject { ["is_tutorial"] = false, ["boss_flag"] = 0, ["scenario_id"] = null };
            if (kind == "week_mission") r["week_mission"] = new JsonObject { ["boss_flag"] = 0, ["scenario_id"] = null };
            return r;
        }

        static JsonObject RaceParams() => new JsonObject
        {
            ["dash_level_max"] = 10, ["rocket_start_nitro_time"] = 1.5f, ["rocket_start_nitro_speed_min"] = 10f, ["rocket_start_nitro_speed_max"] = 20f,
            ["mini_nitro_time"] = 0.5f, ["mini_nitro_add_speed"] = 5f, ["drift_ultimate_add_speed"] = 10f, ["drift_rating_at_just"] = 0.9f,
            ["drift_rating_at_excellent"] = 0.7f, ["drift_rating_at_good"] = 0.4f, ["drift_cornering_level_max"] = 10, ["nitro_time"] = 3f,
            ["nitro_acceleration_ms"] = 5f, ["nitro_over_speed"] = 20f, ["nitro_level_max"] = 10, ["nitro_odds"] = 30,
            ["start_wheel_spin_rate"] = 0.3f, ["side_offset_speed_coeff"] = 0.5f, ["course_out_brake"] = 0.5f, ["drift_brake"] = 0.2f,
            ["rocket_start_failed_nitro_rate"] = 0.5f,
        };

        JsonObject RaceStart(JsonObject m)
        {
            if (P.Race.Id == null || P.Race.Id != S(m, "race_id") || P.Race.Kind != Kind("_start")) throw new RuleError(GameServer.ErrorBadRequest);
            if (Gas(P) < P.Race.Use) return new JsonObject { ["status"] = 1, ["gasoline"] = P.Gasoline };
            if (!P.Race.Started)
            {
                P.Gasoline -= P.Race.Use;
                P.Race.Started = true;
            }
            return new JsonObject { ["status"] = 0, ["gasoline"] = P.Gasoline };
        }

        JsonObject RaceResult(JsonObject m)
        {
            var race = P.Race;
            if (race.Id == null || !race.Started || race.Id != S(m, "race_id") || race.Kind != Kind("_result")) throw new RuleError(GameServer.ErrorBadRequest);
            var car = MyCar();
            bool win = B(m, "is_win");
            int reward = RaceCoin(win), rocket = B(m, "rocket_start_succeed") ? 50 : 0;
            int drift = 10 * I(m, "max_ultimate_combo"), nitro = 20 * I(m, "use_nitro"), xp = RaceXp(win), aichaku = win ? 20 : 10;
            P.Race = default;
            P.Coin += reward + rocket + drift + nitro;
            int level = P.Level;
            P.Xp += xp;
            while (P.Xp >= XpNext(P.Level)) { P.Xp -= XpNext(P.Level); P.Level++; }
            int aichakuLevel = car.Aichaku;
            car.AichakuXp += aichaku;
            while (car.AichakuXp >= 50 * car.Aichaku) { car.AichakuXp -= 50 * car.Aichaku; car.Aichaku++; }
            car.MaxSpeed = Math.Max(car.MaxSpeed, I(m, "max_speed"));
            int t100 = (int)(F(m, "max_speed_time_100") * 1000);
            if (t100 > 0 && (car.MaxSpeed100 == 0 || t100 < car.MaxSpeed100)) car.MaxSpeed100 = t100;
            float time = F(m, "time");
            if (win && time > 0 && (P.BestTime == 0 || time < P.BestTime)) P.BestTime = time;
            if (race.Kind == "pvp_battle")
            {
                P.WinStreak = win ? P.WinStreak + 1 : 0;
                if (!P.RivalRecord.TryGetValue(race.Rival.UserId, out var rec)) P.RivalRecord[race.Rival.UserId] = rec = new int[2];
                rec[0]++;
                if (win) rec[1]++;
            }
            var r = new JsonObject
            {
                ["is_win"] = win, ["race_reward"] = reward, ["rocket_bonus"] = rocket, ["drift_bonus"] = drift, ["nitro_bonus"] = nitro,
                ["get_xp"] = xp, ["level"] = P.Level, ["level_up"] = P.Level > level, ["get_aichaku"] = aichaku,
                ["aichaku_level"] = car.Aichaku, ["aichaku_level_up"] = car.Aichaku > aichakuLevel, ["get_ranking"] = 0, ["total_ranking"] = 0,
                ["get_cp"] = 0, ["now_gasoline"] = Gas(P), ["max_gasoline"] = P.GasolineMax, ["use_gasoline"] = race.Use,
                ["presents"] = new JsonArray(), ["_PLAYER_CAR"] = CarJson(car),
            };
            if (race.Kind == "story_mission") r["story_mission"] = new JsonObject { ["is_tutorial"] = false };
            return r;
        }

        // "races/<kind>_ready2" and its "_start" and "_result" calls.
        string Kind(string end) => path.Substring(6, path.Length - 6 - end.Length);

        // ---- shops ----

        static (string Product, int Gold, int Jpy) Product(string id)
        {
            var g = GoldProducts.FirstOrDefault(x => x.Product == id);
            return g.Product != null ? g : throw new RuleError(GameServer.ErrorBadRequest);
        }

        JsonObject BuyGold(JsonObject m)
        {
            Product(S(m, "product_id"));
            var buy = new JsonObject { ["verify_id"] = NewId(), ["verify_key"] = NewId(), ["request_id"] = NewId() };
            var kept = JsonNode.Parse(buy.ToJsonString()).AsObject();
            kept["product_id"] = S(m, "product_id");
            kept["receipt"] = S(m, "receipt_data");
            P.Purchases[(string)buy["request_id"]] = kept;
            return buy;
        }

        // The stand-in checks the receipt's content (the store's purchase JSON: productId, orderId,
        // purchaseState) and the verify id/key it handed out; it has no key to check a signature.
        JsonObject VerifyBuyGold(JsonObject m)
        {
            JsonObject Failed(int code) => new JsonObject { ["result"] = 2, ["error_code"] = code, ["message"] = "", ["gold"] = P.Gold,
                ["buy_gold"] = 0, ["buy_jpy"] = 0, ["after_request_id"] = null };
            if (!P.Purchases.TryGetValue(S(m, "request_id") ?? "", out var buy) || (string)buy["verify_id"] != S(m, "verify_id")
                || (string)buy["verify_key"] != S(m, "verify_key")) return Failed(1);
            var product = GoldProducts.FirstOrDefault(g => g.Product == (string)buy["product_id"]);
            if (S(m, "product_id") != product.Product) return Failed(9);
            JsonObject receipt = null;
            try { receipt = JsonNode.Parse((string)buy["receipt"] ?? "") as JsonObject; } catch (JsonException) { }
            if (receipt == null || I(receipt, "purchaseState", -1) != 0) return Failed(1);
            if (S(receipt, "productId") != product.Product) return Failed(7);
            string order = S(receipt, "orderId") ?? "";
            if (order.Length == 0 || !P.Orders.Add(order)) return Failed(4);
            P.Purchases.Remove(S(m, "request_id"));
            P.Gold += product.Gold;
            string after = NewId();
            P.AfterIds.Add(after);
            return new JsonObject { ["result"] = 1, ["error_code"] = 0, ["message"] = "", ["gold"] = P.Gold,
                ["buy_gold"] = product.Gold, ["buy_jpy"] = product.Jpy, ["after_request_id"] = after };
        }

        // ---- player helpers ----

        void Pay(int coin, int medal)
        {
            if (P.Coin < coin) throw new RuleError(GameServer.ErrorCoin);
            if (P.Medal < medal) throw new RuleError(GameServer.ErrorMedal);
            P.Coin -= coin;
            P.Medal -= medal;
        }

        Car MyCar() => P.Garage.FirstOrDefault(c => c.HaveId == P.MyCar) ?? throw new RuleError(GameServer.ErrorBadRequest);
        Car GarageCar(int haveId) => P.Garage.FirstOrDefault(c => c.HaveId == haveId) ?? throw new RuleError(GameServer.ErrorBadRequest);
        Part FindPart(int haveId) => P.Parts.FirstOrDefault(p => p.HaveId == haveId) ?? throw new RuleError(GameServer.ErrorBadRequest);

        void RemoveCar(Car c)
        {
            foreach (var p in c.Slots.Where(p => p != null).ToArray()) Detach(p);
            P.Garage.Remove(c);
        }

        void RemovePart(Part p)
        {
            Detach(p);
            P.Parts.Remove(p);
        }

        static int Index(JsonObject m, string key, int count)
        {
            int i = I(m, key, -1);
            if (i < 0 || i >= count) throw new RuleError(GameServer.ErrorBadRequest);
            return i;
        }

        static int XpNext(int level) => 100 * level;
        static int KyokaNext(Part p) => 20 * p.Level;
        static int Stat(Part p, int value) => value == 0 ? 0 : value + p.Level - 1;
        static int SalePrice(Part p) => p.M.SalePrice * p.Level;
        static string IconPath(CarMaster c) => "img/car/car_" + c.Id + ".png";
        static string NewId() => Guid.NewGuid().ToString("N");
        string Date(DateTime t) => t.ToString("yyyy-MM-dd HH:mm:ss");

        // ---- JSON of the answers (field names as the client's schema classes declare them) ----

        JsonObject BaseJson(Player p) => new JsonObject
        {
            ["level"] = p.Level, ["xp"] = p.Xp, ["xp_next"] = XpNext(p.Level), ["gasoline"] = Gas(p), ["gasoline_max"] = p.GasolineMax,
            ["gasoline_recover_interval"] = GasolineInterval, ["nitro"] = 3, ["coin"] = p.Coin, ["gold"] = p.Gold, ["medal"] = p.Medal,
            ["mycar_have_id"] = p.MyCar, ["name"] = p.Name,
        };

        JsonObject WithCars(JsonObject o)
        {
            o["_REPLACE_PLAYER_CARS"] = CarsJson(P.Garage);
            return o;
        }

        JsonArray CarsJson(IEnumerable<Car> cars) => new JsonArray(cars.Select(c => (JsonNode)CarJson(c)).ToArray());
        JsonArray PartsJson(IEnumerable<Part> parts) => new JsonArray(parts.Select(p => (JsonNode)PartJson(p)).ToArray());

        static JsonObject CommonJson(CarMaster c) => new JsonObject
        {
            ["id"] = c.Id, ["model_id"] = c.Model, ["model_sub_id"] = c.Sub, ["maker_id"] = c.Maker, ["maker_name_id"] = c.MakerNameId,
            ["name_id"] = c.NameId, ["icon_path"] = IconPath(c), ["rarity"] = c.Rarity, ["rp"] = c.Rp, ["system"] = c.System,
            ["power"] = c.Power, ["dash"] = c.Dash, ["handling"] = c.Handling, ["nitro_level"] = c.Nitro, ["fuel_cost"] = c.Fuel,
            ["max_color_num"] = 8, ["max_wing_num"] = 3, ["max_aero_num"] = 3, ["max_neon_num"] = 4,
            ["is_change_wheel"] = true, ["is_change_neon"] = true, ["is_change_sticker"] = true,
            ["grade_up_car_id"] = c.GradeUp, ["material_car_id"] = c.Material, ["sale_price"] = c.SalePrice,
            ["sale_medal"] = c.SaleMedal, ["buy_medal"] = c.BuyMedal,
        };

        static JsonArray DressUpsJson(CarMaster c) => new JsonArray(new JsonObject
        {
            ["car_id"] = c.Id, ["model_id"] = c.Model, ["model_sub_id"] = c.Sub, ["max_color_num"] = 8, ["max_wing_num"] = 3,
            ["max_aero_num"] = 3, ["max_neon_num"] = 4, ["is_change_wheel"] = true, ["is_change_neon"] = true, ["is_change_sticker"] = true,
        });

        static JsonObject RaceJson(CarMaster c)
        {
            JsonArray Floats(params float[] v) => new JsonArray(v.Select(x => (JsonNode)x).ToArray());
            float k = 1f + 0.1f * (c.Power - 3);
            return new JsonObject
            {
                ["torque"] = Floats(new[] { 120f, 180f, 230f, 260f, 280f, 290f, 285f, 260f, 220f }.Select(t => t * k).ToArray()),
                ["gear"] = Floats(3.5f, 2.2f, 1.6f, 1.25f, 1.0f, 0.85f), ["drag_coefficient"] = 0.32f, ["engine_response"] = 3f,
                ["rocket_min_rpm"] = 5500f, ["rocket_max_rpm"] = 6500f, ["mass"] = 1250f, ["final_gear"] = 4f,
            };
        }

        static JsonObject OfferJson(CarMaster c) => new JsonObject { ["common"] = CommonJson(c), ["dress_up_infos"] = DressUpsJson(c), ["race"] = RaceJson(c) };

        JsonObject CarJson(Car c)
        {
            Settle(c);
            var slots = new JsonArray();
            for (int i = 0; i < SlotTypes.Length; i++)
                slots.Add(new JsonObject { ["type"] = SlotTypes[i], ["size"] = SlotSizes[i], ["parts"] = c.Slots[i] == null ? null : PartJson(c.Slots[i]) });
            return new JsonObject
            {
                ["common"] = CommonJson(c.M),
                ["dress_up_infos"] = DressUpsJson(c.M),
                ["possession"] = new JsonObject
                {
                    ["have_id"] = c.HaveId, ["aichaku_level"] = c.Aichaku, ["aichaku_xp"] = c.AichakuXp, ["aichaku_next_xp"] = 50 * c.Aichaku,
                    ["parts_attach_at"] = c.AttachAt == null ? null : Date(c.AttachAt.Value), ["max_speed"] = c.MaxSpeed,
                    ["max_speed_100_time"] = c.MaxSpeed100, ["wheel_id"] = c.Wheel, ["neon_id"] = c.Neon, ["color_index"] = c.Color,
                    ["wing_index"] = c.Wing, ["aero_index"] = c.Aero, ["remove_sticker"] = c.RemoveSticker, ["get_date"] = Date(c.GetDate),
                    ["favorite_flag"] = c.Favorite, ["dress_up_car_id"] = c.DressUpCarId, ["model_id"] = c.M.Model, ["model_sub_id"] = c.M.Sub,
                },
                ["race"] = RaceJson(c.M),
                ["parts_slot"] = slots,
            };
        }

        JsonObject PartJson(Part p) => new JsonObject
        {
            ["id"] = p.M.Id, ["type"] = p.M.Type, ["size"] = p.M.Size, ["max_level"] = p.M.MaxLevel, ["rarity"] = p.M.Rarity,
            ["name_id"] = p.M.NameId, ["setumei_id"] = p.M.SetumeiId, ["icon_path"] = "img/parts/parts_" + p.M.Id + ".png",
            ["power"] = Stat(p, p.M.Power), ["handling"] = Stat(p, p.M.Handling), ["dash"] = Stat(p, p.M.Dash),
            ["nitro_level"] = Stat(p, p.M.Nitro), ["fuel_cost"] = p.M.Fuel, ["sale_price"] = SalePrice(p), ["size_up_parts_id"] = 0, ["kind"] = 0,
            ["possession"] = new JsonObject
            {
                ["have_id"] = p.HaveId, ["level"] = p.Level, ["kyoka_do"] = p.KyokaDo, ["kyoka_do_next"] = KyokaNext(p),
                ["set_car_have_id"] = p.Car?.HaveId ?? 0, ["set_car_name_id"] = p.Car?.M.NameId, ["activate_flag"] = p.Active,
                ["activate_time"] = p.Duration, ["set_date"] = p.Car == null ? null : Date(p.SetDate), ["get_date"] = Date(p.GetDate),
                ["favorite_flag"] = p.Favorite,
            },
        };

        // ---- reading the request message ----

        static int I(JsonObject m, string key, int def = 0)
        {
            if (m?[key] is JsonValue v)
            {
                if (v.TryGetValue(out int i)) return i;
                if (v.TryGetValue(out double d)) return (int)d;
                if (v.TryGetValue(out bool b)) return b ? 1 : 0;
                if (v.TryGetValue(out string s) && int.TryParse(s, out i)) return i;
            }
            return def;
        }

        static float F(JsonObject m, string key) => m?[key] is JsonValue v && v.TryGetValue(out double d) ? (float)d : 0f;
        static bool B(JsonObject m, string key) => m?[key] is JsonValue v && (v.TryGetValue(out bool b) ? b : I(m, key) != 0 || (v.TryGetValue(out string s) && s == "true"));
        static string S(JsonObject m, string key) => m?[key] is JsonValue v && v.TryGetValue(out string s) ? s : null;
        static int[] Ints(JsonObject m, string key) => m?[key] is JsonArray a ? a.Select(n => n is JsonValue v && v.TryGetValue(out int i) ? i : -1).ToArray() : Array.Empty<int>();
    }
}
