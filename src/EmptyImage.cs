/*
 * An Image whose vertex, material and mesh-fill hooks are empty, so it never marks itself for
 * rebuilding or adds vertices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

    public class EmptyImage : Image
    {
        public override void SetVerticesDirty()
        {
            
        }

        public override void SetMaterialDirty()
        {
            
        }

        protected override void OnFillVBO(List<UIVertex> vbo)
        {
            
        }
    }
