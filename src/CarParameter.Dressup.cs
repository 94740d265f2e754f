/// <summary>
/// The dress-up half of CarParameter: which model variant the car shows now.
/// </summary>
public partial class CarParameter
{
    /// ドレスアップで切り替わるモデル
    public class CarModel
    {
    }

    /// <summary>
    /// The dress-up entry of dressUpCarId; without one, the car's own model (dressUpCarId 0 is the
    /// car as bought).
    /// </summary>
    public DressupInfo currentDressupInfo
    {
        get
        {
            if (dressupInfos != null)
            {
                foreach (var info in dressupInfos)
                {
                    if (info.carId == dressUpCarId)
                    {
                        return info;
                    }
                }
            }
            var own = new DressupInfo();
            own.modelId = modelId;
            own.carType = carType;
            return own;
        }
    }
}
