using System.Collections.Generic;
using CarDressUpsSetDressUp = JalvoDex.JsonSchema.Request.CarDressUpsSetDressUp;
using SalesGetCarInfo = JalvoDex.JsonSchema.Response.SalesGetCarInfo;
using Xunit;

public class JsonTests
{
    [Fact]
    public void RequestSchemaLeavesOutItsDefaultValueMembers()
    {
        var req = new CarDressUpsSetDressUp { car_id = 7, color_index = 2 };
        Assert.Equal("{\"car_id\":7,\"color_index\":2,\"remove_sticker\":false}", JsonHelper.Serialize(req));
    }

    [Fact]
    public void ResponseIsReadBackIntoItsSchemaClass()
    {
        var json = "{\"coin\":1200,\"medal\":3,\"cars\":[{\"possession\":{\"have_id\":41}},{\"possession\":{\"have_id\":42}}],\"extra\":1}";
        var res = JsonHelper.Deserialize<SalesGetCarInfo>(json);
        Assert.Equal(1200, res.coin);
        Assert.Equal(3, res.medal);
        Assert.Equal(new[] { 41, 42 }, System.Array.ConvertAll(res.cars, c => c.possession.have_id));
    }

    class PageMessage
    {
        public string eventID;
        public Dictionary<string, object> args;
    }

    [Fact]
    public void PageMessageArgumentsAreBoxedAsTheHandlersExpect()
    {
        var msg = JsonHelper.Deserialize<PageMessage>(
            "{\"eventID\":\"OnTest\",\"args\":{\"have_id\":12,\"selected\":false,\"empty\":[],\"element\":[10,20]}}");
        Assert.Equal("OnTest", msg.eventID);
        Assert.IsType<int>(msg.args["have_id"]);
        Assert.IsType<bool>(msg.args["selected"]);
        Assert.Empty(Assert.IsType<object[]>(msg.args["empty"]));
        Assert.Equal(new[] { 10, 20 }, Assert.IsType<int[]>(msg.args["element"]));
    }
}
