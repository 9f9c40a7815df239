/*
 * Tests Pool's static get, put and putChildren against a Pool component that the constructor adds
 * to a freshly reset scene. Dispose resets again, so no pooled object outlives its test.
 */
using System;
using UnityEngine;
using Xunit;

public class PoolTests : IDisposable
{
	public PoolTests()
	{
		Host.Reset();
		new GameObject("Pool").AddComponent<Pool>();
	}

	public void Dispose()
	{
		Host.Reset();
	}

	[Fact]
	public void ClonePutBackIsHandedOutAgain()
	{
		GameObject original = new GameObject("card");
		original.transform.localPosition = new Vector3(0, 1, 0);
		GameObject container = new GameObject("container");

		// The clone is placed under container at the original's local position plus the offset:
		// (0,1,0) plus (2,0,0) gives (2,1,0).
		GameObject clone = Pool.get(container, original, new Vector3(2, 0, 0));
		Assert.NotSame(original, clone);
		Assert.Same(container.transform, clone.transform.parent);
		Assert.Equal(new Vector3(2, 1, 0), clone.transform.localPosition);

		Pool.put(clone);
		Assert.False(clone.activeInHierarchy);
		Assert.Same(clone, Pool.get(original));
		Assert.True(clone.activeInHierarchy);
		Assert.NotSame(clone, Pool.get(original));
	}

	[Fact]
	public void ClonesStayWithTheirOriginalAndPutChildrenSkipsTheParent()
	{
		GameObject card = new GameObject("card");
		GameObject bullet = new GameObject("bullet");
		GameObject cardClone = Pool.get(card);
		GameObject bulletClone = Pool.get(cardClone, bullet);

		// putChildren takes back bulletClone but leaves cardClone itself active, and put ignores
		// an object Pool never made.
		Pool.putChildren(cardClone);
		Pool.put(new GameObject("not pooled"));

		Assert.True(cardClone.activeInHierarchy);
		Assert.NotSame(cardClone, Pool.get(card));
		Assert.Same(bulletClone, Pool.get(bullet));
	}
}
