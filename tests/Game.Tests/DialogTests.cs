/*
 * Drives GuiManager's multiplayer-not-supported dialog, whose OK answer reaches Asker as a
 * PlayAnyway message that it counts; the "don't ask again" box only takes effect together with OK.
 */
using UnityEngine;
using Xunit;

// GuiManager's dialogs: answer buttons (message_button_element) and the "don't ask again" box (DontAskAgain).
public class DialogTests : GameTest
{
	class Asker : MonoBehaviour
	{
		public int answers;
		void PlayAnyway() { answers++; }
	}

	[Fact]
	public void DontAskAgainAnswersOkOnlyAfterOkWithTheBoxChecked()
	{
		// The static list is cleared so choices left by other tests can't suppress the dialog.
		DontAskAgain.DontAskAgainList.Clear();
		new GameObject("GuiManager").AddComponent<GuiManager>();
		Asker asker = new GameObject("Asker").AddComponent<Asker>();
		EngineLoop.RunFrames(1);

		GuiManager.ShowMultiplayerNotSupported(asker.gameObject, "PlayAnyway");
		EngineLoop.RunFrames(1);
		Click("DontAskAgain");
		Click("Cancel");
		Assert.Equal(0, asker.answers);

		GuiManager.ShowMultiplayerNotSupported(asker.gameObject, "PlayAnyway");
		EngineLoop.RunFrames(1);
		Click("DontAskAgain");
		Click("OK");
		Assert.Equal(1, asker.answers);
		Assert.Null(GameObject.Find("MultiplayerNotSupported"));

		// Once remembered, the call returns null with no dialog and answers OK at once, raising
		// the count to 2.
		Assert.Null(GuiManager.ShowMultiplayerNotSupported(asker.gameObject, "PlayAnyway"));
		Assert.Equal(2, asker.answers);
	}
}
