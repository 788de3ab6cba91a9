// Stand-in for the Spine runtime (Spine, Spine.Unity): no animation; the skeleton keeps the name of its skin.
namespace Spine {

	public class Skeleton {

		public string skin;

		public void SetSkin(string name) {
			skin = name;
		}
	}
}

namespace Spine.Unity {

	public class SkeletonAnimation : UnityEngine.MonoBehaviour {

		public Spine.Skeleton skeleton = new Spine.Skeleton();
	}
}
