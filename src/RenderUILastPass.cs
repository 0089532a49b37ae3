/*
 * An HDRP custom pass that draws only the renderers on uiLayerMask whose shaders carry one of
 * three pass tags. Setup builds the tag list once. Execute then draws the matching culled
 * renderers each time the pass runs, at whatever injection point it is assigned.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.Rendering.RendererUtils;
using System;

[Serializable]
public class RenderUILastPass : CustomPass
{
    public LayerMask uiLayerMask;
    ShaderTagId[] _shaderTags;

    protected override void Setup(ScriptableRenderContext renderContext, CommandBuffer cmd)
    {
        _shaderTags = new ShaderTagId[]
        {
            new ShaderTagId("ForwardBase"),
            new ShaderTagId("ForwardOnly"),
            new ShaderTagId("SRPDefaultUnlit"),
        };
    }

    protected override void Execute(CustomPassContext ctx)
    {
        RenderObjects(ctx, this.uiLayerMask);
    }

    private void RenderObjects(CustomPassContext ctx, LayerMask layerMask)
    {
        var rendererListDesc = new RendererListDesc(_shaderTags, ctx.cullingResults, ctx.hdCamera.camera)
        {
            rendererConfiguration = PerObjectData.None,
            renderQueueRange = RenderQueueRange.all,
            sortingCriteria = SortingCriteria.BackToFront | SortingCriteria.CommonTransparent,
            layerMask = layerMask,
        };

        var renderList = ctx.renderContext.CreateRendererList(rendererListDesc);
        CoreUtils.DrawRendererList(ctx.renderContext, ctx.cmd, renderList);
    }
}
