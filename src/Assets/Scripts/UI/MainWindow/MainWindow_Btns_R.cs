/*
 * Looks up the rank button and its tanhao badge under the panel; Reflesh hides that badge on every
 * call.
 */
using UnityEngine;

public class MainWindow_Btns_R : DialogBase {

	private GameObject BtnRank;
	private GameObject TanhouRank;

	public MainWindow_Btns_R(GameObject go)
		: base(go) {

		BtnRank = Find("BTN-Rank");
		TanhouRank = Find("BTN-Rank/tanhao");
	}


	public void Reflesh() {
		RefleshTaoHao();
	}

	private void RefleshTaoHao() {
		bool rankTanhao = false;
		TanhouRank.gameObject.SetActive(rankTanhao);
	}
}
