/*
 * Helpers for car and parts list controllers that take sort and filter arguments from the web
 * view. The Contains methods report whether any of their keys is present. The Parse methods fill a
 * struct field by field, each from its argument or from the matching field of a default.
 * GetSortedUserCars sorts the player's cars and filters them by maker unless every maker is
 * selected. makeSetFavoriteResponseJson writes a two-field JSON object.
 */
using System.Collections.Generic;
using System.Text;

using PlayerData;
using ViewJson.Schema;

public class htmlSortControllerBase : htmlControllerBase
{
    //--------------------------------------------------------------------------------------------

    const string ArgsKeySort        = "sort";
    const string ArgsKeyOrder       = "order";
    const string ArgsKeyMakerId     = "maker_id";
    const string ArgsKeyCategory    = "category";

    /// <summary>
    /// A maker id of this value or below means every maker.
    /// </summary>
    const int AllMaker = 0;

    /// <summary>
    /// resetMakerId sets this to AllMaker. This class does not read it itself.
    /// </summary>
    protected int selectMakerId;

    //--------------------------------------------------------------------------------------------

    protected struct CarSortSet
    {
        public PlayerDataScript.GarageCarSort Sort;
        public PlayerDataScript.SortOrder Order;

        public int MakerId;

        /// <summary>
        /// For example, MakerId 0 or -1 counts as all makers, while 3 leads to filtering by maker
        /// 3.
        /// </summary>
        public bool isAllMaker { get { return MakerId <= AllMaker; } }
    }

    //--------------------------------------------------------------------------------------------

    protected bool ContainsCarSortArguments(IDictionary<string, object> args)
	{
        // Null arguments count as having no sort arguments. The car check looks at maker_id, and
        // the parts check looks at category instead.
        if (args != null)
        {
            return args.ContainsKey(ArgsKeySort)
                || args.ContainsKey(ArgsKeyOrder)
                || args.ContainsKey(ArgsKeyMakerId);
        }
        else
        {
            return false;
        }
	}

    /// <summary>
    /// 指定した引数を、ソート順序構造体に変換して返す。
    /// </summary>
    /// <param name="args">WebViewからもらってくる引数。</param>
    /// <param name="defaultSort">引数が含まれない場合に反映される、デフォルトのソート順序構造体。</param>
    /// <returns>変換完了のソート順序構造体。</returns>
    protected CarSortSet ParseCarSortArguments(IDictionary<string, object> args, CarSortSet defaultSort)
    {
        // Each field falls back separately. Arguments holding only "order" keep the default sort
        // and maker id. Null arguments return the default unchanged.
        var output = new CarSortSet();

        if (args != null)
        {
            TryParseEnum(args, ArgsKeySort, defaultSort.Sort, out output.Sort);
            TryParseEnum(args, ArgsKeyOrder, defaultSort.Order, out output.Order);
            TryParseInt(args, ArgsKeyMakerId, defaultSort.MakerId, out output.MakerId);
            return output;
        }
        else
        {
            return defaultSort;
        }

    }

    // メーカーIDをリセットして全メーカーを選択したことにする
    protected void resetMakerId()
    {
        selectMakerId = AllMaker;
    }

    protected PlayerCars GetSortedUserCars(PlayerDataScript playerData, CarSortSet sort)
    {
        // この一連の処理が失敗することはまずない。パフォーマンスのため、成功を前提としたコードになっている。
        // そのため、例外のケアをスルーしている。

        var response = ViewJson.Converter.GetUserCars(playerData, sort.Sort, sort.Order);

        // Filtering runs on the already sorted list, and only when a specific maker is selected.
        if (!sort.isAllMaker)   // メーカーIDプロパティをここでフィルター
        {
            response = ViewJson.Converter.FilterMakerCars(response, sort.MakerId);
        }

        return response;
    }

    //--------------------------------------------------------------------------------------------

    protected struct PartsSortSet
    {
        public PlayerDataScript.PartsSort Sort;
        public PlayerDataScript.SortOrder Order;

        public PlayerDataScript.PartsPowerUpCategory Category;
    }

    //--------------------------------------------------------------------------------------------

    protected bool ContainsPartsSortArguments(IDictionary<string, object> args)
	{
        if (args != null)
        {
            return args.ContainsKey(ArgsKeySort)
                || args.ContainsKey(ArgsKeyOrder)
                || args.ContainsKey(ArgsKeyCategory);
        }
        else
        {
            return false;
        }
	}

    /// <summary>
    /// 指定した引数を、categoryを含むソート順序構造体に変換して返す。
    /// </summary>
    /// <param name="args">WebViewからもらってくる引数。</param>
    /// <param name="defaultSort">引数が含まれない場合に反映される、デフォルトのソート順序構造体。</param>
    /// <returns>変換完了のソート順序構造体。</returns>
    protected PartsSortSet ParsePartsSortArguments(IDictionary<string, object> args, PartsSortSet defaultSort)
    {
        // As for cars, each field falls back to the default's field on its own, and null arguments
        // return the default as is.
        var output = new PartsSortSet();

        if (args != null)
        {
            TryParseEnum(args, ArgsKeySort, defaultSort.Sort, out output.Sort);
            TryParseEnum(args, ArgsKeyOrder, defaultSort.Order, out output.Order);
            TryParseEnum(args, ArgsKeyCategory, defaultSort.Category, out output.Category);
            return output;
        }
        else
        {
            return defaultSort;
        }
    }

    //--------------------------------------------------------------------------------------------

    protected string makeSetFavoriteResponseJson(int have_id, bool favorite)
    {
        // For have_id 12, the result is {"have_id":12,"favorite_flag": followed by the flag as
        // written by ToJsonString and a closing brace.
        var json = new StringBuilder(256);

        json.Append("{");
        json.Append("\"have_id\":").Append(have_id);
        json.Append(",");
        json.Append("\"favorite_flag\":").Append(favorite.ToJsonString());
        json.Append("}");

        return json.ToString();
    }
}
