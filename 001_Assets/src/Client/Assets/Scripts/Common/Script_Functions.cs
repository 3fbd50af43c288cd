/*
 * Static helpers for effect objects. One fades every UIWidget under an object over time, using a
 * coroutine that runs on a MonoBehaviour the caller supplies. The others unlink effects from the
 * parent/child bookkeeping kept in EffectAttributes. That bookkeeping has two sides: a child's
 * m_ParentTransform and the parent's m_ChildTransforms list. objRemoveParent clears both sides,
 * but objRemoveChild edits only the parent's list. Each entry point returns quietly on a null
 * object or a missing EffectAttributes.
 */
using UnityEngine;
using System.Collections;

namespace Effect.Function
{
    /// <summary>
    /// 이팩트 오브젝트 공용 함수
    /// </summary>
    public static class Script_Functions
    {
        /// <summary>
        /// fDelay 후 fFadeTime 동안 obj 의 위젯 알파를 nFrom/255 에서 nTo/255 로 바꾼다. bDestroy 이면 끝난 뒤 obj 를 삭제한다.
        /// </summary>
        public static void objSetMixerFadeOut(MonoBehaviour owner, GameObject obj, int nFrom, int nTo, float fFadeTime, float fDelay, bool bDestroy = false)
        {
            if (owner == null || obj == null)
                return;

            // Alphas given on a 0–255 scale become 0–1 here, so nFrom 255 and nTo 0 fade from 1f
            // to 0f. The coroutine belongs to owner, so it stops if owner's GameObject is
            // deactivated or destroyed.
            owner.StartCoroutine(MixerFadeOut(obj, nFrom / 255f, nTo / 255f, fFadeTime, fDelay, bDestroy));
        }

        static IEnumerator MixerFadeOut(GameObject obj, float fFrom, float fTo, float fFadeTime, float fDelay, bool bDestroy)
        {
            if (fDelay > 0)
                yield return new WaitForSeconds(fDelay);

            float fStartTime = Time.time;
            // obj is checked on every frame, so destroying it mid-fade ends the loop quietly, and
            // no Destroy is attempted afterwards.
            while (obj != null)
            {
                // Progress runs from 0 to 1 since the start; a zero or negative fFadeTime jumps
                // straight to fTo. Example: with fFadeTime 2, after 0.5 s the rate is 0.25, so a
                // fade from 1 to 0 reads 0.75.
                float fRate = fFadeTime > 0 ? Mathf.Clamp01((Time.time - fStartTime) / fFadeTime) : 1f;
                foreach (UIWidget widget in obj.GetComponentsInChildren<UIWidget>())
                {
                    widget.alpha = Mathf.Lerp(fFrom, fTo, fRate);
                }

                // The final pass has already written fTo to every widget before the loop exits.
                if (fRate >= 1f)
                    break;
                yield return null;
            }

            if (bDestroy && obj != null)
                Object.Destroy(obj);
        }

        /// <summary>
        /// obj 를 부모 이팩트의 자식 목록에서 뺀다.
        /// </summary>
        public static void objRemoveParent(GameObject obj)
        {
            if (obj == null)
                return;

            EffectAttributes ea = obj.GetComponent<EffectAttributes>();
            if (ea == null || ea.m_ParentTransform == null)
                return;

            objRemoveChild(ea.m_ParentTransform.gameObject, obj);
            // The child's back-reference is cleared only after the parent's list no longer holds
            // it, so both sides agree.
            ea.m_ParentTransform = null;
        }

        /// <summary>
        /// child 를 parent 이팩트의 자식 목록에서 뺀다.
        /// </summary>
        public static void objRemoveChild(GameObject parent, GameObject child)
        {
            if (parent == null || child == null)
                return;

            EffectAttributes ea = parent.GetComponent<EffectAttributes>();
            if (ea == null || ea.m_ChildTransforms == null)
                return;

            ea.m_ChildTransforms.Remove(child.transform);
        }

        /// <summary>
        /// obj 이팩트의 자식 목록을 비운다.
        /// </summary>
        public static void objRemoveChilds(GameObject obj)
        {
            if (obj == null)
                return;

            EffectAttributes ea = obj.GetComponent<EffectAttributes>();
            if (ea == null || ea.m_ChildTransforms == null)
                return;

            foreach (Transform t in ea.m_ChildTransforms)
            {
                if (t == null)
                    continue;

                EffectAttributes cea = t.GetComponent<EffectAttributes>();
                // Only children that still point back at obj are unlinked, so a child that was
                // re-parented elsewhere keeps its new parent.
                if (cea != null && cea.m_ParentTransform == obj.transform)
                    cea.m_ParentTransform = null;
            }
            // Clearing after the loop, rather than removing entries inside it, keeps the list
            // unchanged while it is being enumerated.
            ea.m_ChildTransforms.Clear();
        }
    }
}
