/*
 * Checks FindClosest on sorted decimal sets and the fixed answers of UpdateViewModelDummy.
 */
using System.Collections.Generic;
using Colt.Base.Extensions;
using Colt.Base.ViewModels;
using Xunit;

namespace GarreLor.Tests
{
	public class ColtBaseTests
	{
		[Fact]
		public void FindClosestTakesTheNearerNeighbourButNeverOneOfZero()
		{
			var set = new SortedSet<decimal> { 1, 2, 5 };

			Assert.Equal(5M, set.FindClosest(4));
			Assert.Equal(2M, set.FindClosest(3));
			Assert.Equal(5M, set.FindClosest(9));
			// 0.2 lies nearer to 0 than to 1, yet 1 is expected, so a zero member is passed over.
			// An empty set gives 0. Above, 3 gives 2 because 2 is one away and 5 is two away.
			Assert.Equal(1M, new SortedSet<decimal> { 0, 1 }.FindClosest(0.2M));
			Assert.Equal(0M, new SortedSet<decimal>().FindClosest(3));
		}

		[Fact]
		public void UpdateViewModelDummyOffersNoUpdateAndShowsTheLibrarysVersion()
		{
			var dummy = new UpdateViewModelDummy();

			Assert.False(dummy.UpdateAvailable);
			Assert.Equal(typeof(UpdateViewModelDummy).Assembly.GetName().Version.ToString(), dummy.Version);
		}
	}
}
