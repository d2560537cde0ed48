/*
 * Tests CheckedMonoBehaviour's field checks from outside. After a scene starts, the private
 * component fields of a GamePointer must hold the components of its own GameObject. Adding a
 * component whose public fields are null, empty, holding a null element, zero or negative must
 * print one ERROR per such field, unless an attribute on the field or on the class allows it.
 */
using System;
using UnityEngine;
using Xunit;

public class CheckedMonoBehaviourTests
{
	/// <summary>
	/// Each unmarked field breaks one rule, and each marked twin breaks the same rule under the
	/// attribute that allows it, so six errors are expected. The positive int fine gives none.
	/// </summary>
	public class Checked : CheckedMonoBehaviour
	{
		public GameObject missing;
		[CanBeNull] public GameObject allowedMissing;
		public string emptyText = "";
		[CanBeEmpty] public string allowedEmptyText = "";
		public int[] emptyArray = new int[0];
		public GameObject[] withNull = new GameObject[1];
		[CanHaveNullElements] public GameObject[] allowedWithNull = new GameObject[1];
		public int zero;
		[CanBeZero] public float allowedZero;
		public float negative = -1;
		[CanBeNegative] public int allowedNegative = -1;
		public int fine = 3;
	}

	/// <summary>
	/// The attribute on the class spares all its fields, so even its null GameObject prints
	/// nothing.
	/// </summary>
	[CanBeAddedInRuntime]
	public class Unchecked : CheckedMonoBehaviour
	{
		public GameObject missing;
	}

	[Fact]
	public void LinksNonSerializedComponentFields()
	{
		TestSupport.Start("GameMemory");
		var pointer = UnityEngine.Object.FindObjectOfType<GamePointer>();
		// Assert.Same compares references, so the fields must hold these very components of the
		// pointer's own GameObject, not copies or components from elsewhere.
		Assert.Same(pointer.GetComponent<TouchScreen>(), TestSupport.GetField(pointer, "touchScreen"));
		Assert.Same(pointer.GetComponent<GameMemory>(), TestSupport.GetField(pointer, "game"));
	}

	[Fact]
	public void ReportsUnsetFieldsUnlessMarked()
	{
		TestSupport.Start(null);
		new GameObject("checked").AddComponent<Checked>();
		Assert.Equal(6, TestSupport.CountPrinted("ERROR"));
		foreach (var field in new[] { "'missing'", "'emptyText'", "'emptyArray'", "'withNull'", "'zero'", "'negative'" }) {
			Assert.True(TestSupport.Printed(field), field);
		}
		// Besides the field names, the report names the component's class.
		Assert.True(TestSupport.Printed("'Checked'"));

		// Clearing the transcript leaves only what adding Unchecked prints for the next assertion.
		Engine.Transcript.Clear();
		new GameObject("unchecked").AddComponent<Unchecked>();
		Assert.False(TestSupport.Printed("ERROR"));
	}
}
