using Xunit;
namespace SelvaRel.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void PointRoundTrip()
        {
            using (var d = new OpenDrawing())
            {
                long h = d.Plugin.Point_Create(d.H, "L1", 100, 200, 3);
                System.Collections.IEnumerator en;
                d.Plugin.Point_GetObjectIdCollection(d.H, out en);
                Assert.True(en.MoveNext());
                string name, layer; double n, e, z; int color;
                d.Plugin.Point_Get(d.H, (long)en.Current, out name, out layer, out n, out e, out z, out color);
                Assert.Equal("L1", layer);
                Assert.Equal(200, n);
            }
        }
    }
}
