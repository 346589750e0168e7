/*
 * Shows a clerk in Spine by loading the skeleton for the clerk's config size and building a
 * "combined" skin. The skin holds the clerk's base skin plus glasses, hat and necktie skins for
 * ids above zero, unless _hideDress is set. SetToSetupPose applies the new skin's attachments
 * before the animation starts on track 0.
 */
using UnityEngine;

public class UIClerkAnimation : MonoBehaviour
{
	public Spine.Unity.SkeletonAnimation _spine;
	
	public void Show(int id, string anim, float timeScale = 1.0f, bool loop = true)
	{
		AgentClerkData data = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(id);
		Spine.Unity.SkeletonDataAsset skeletonData = ResourceManager.Load<Spine.Unity.SkeletonDataAsset>("Animations/Spine/" + data.ClerkConfig.size + "cat/skeleton_SkeletonData");
		_spine.skeletonDataAsset = skeletonData;
		_spine.Initialize(true);
		_spine.loop = true;
		Spine.Skin skin = new Spine.Skin("combined");
		skin.AddSkin(_spine.skeleton.Data.FindSkin("clerk/" + data.templateID));
		if( !data._hideDress )
		{
			if( data._equipGlasses > 0 )
			{
				skin.AddSkin( _spine.skeleton.Data.FindSkin( "clothes/" + data._equipGlasses ) );
			}
			if( data._equipHat > 0 )
			{
				skin.AddSkin( _spine.skeleton.Data.FindSkin( "clothes/" + data._equipHat ) );
			}
			if( data._equipNeckTie > 0 )
			{
				skin.AddSkin( _spine.skeleton.Data.FindSkin( "clothes/" + data._equipNeckTie ) );
			}
		}
		_spine.skeleton.SetSkin(skin);
		_spine.skeleton.SetToSetupPose();
		_spine.state.SetAnimation(0, anim, loop);
		_spine.state.TimeScale = timeScale;
	}
}
