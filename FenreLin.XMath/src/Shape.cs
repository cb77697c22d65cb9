/*
 * Finds the smallest distance between any point of one shape and any point of another by comparing
 * every pair of points, with both loops running in parallel.
 */
namespace FenreLin.XMath
{
    public static class Shape
    {
        public static double DistanceFrom(this IShape shape1, IShape shape2)
        {
            object lockObject = new object();
            double minDistance = double.MaxValue;

            System.Threading.Tasks.Parallel.ForEach(shape1.GetPoints(), point =>
            {
                System.Threading.Tasks.Parallel.ForEach(shape2.GetPoints(), point2 =>
                {
                    var distance = point.DistanceFrom(point2);

                    // The lock makes the compare-and-update of the shared minimum atomic across
                    // threads; if either shape yields no points, double.MaxValue is returned.
                    lock (lockObject)
                    {
                        if (distance < minDistance)
                        {
                            minDistance = distance;
                        }
                    }
                });
            });

            return minDistance;
        }
    }
}
