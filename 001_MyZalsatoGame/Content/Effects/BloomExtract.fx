// Keeps the part of each pixel brighter than the threshold, scaled back to the full range.

float BloomThreshold;

texture SceneTexture;
sampler TextureSampler : register(s0) = sampler_state { Texture = <SceneTexture>; };

float4 ExtractPS(float4 position : SV_Position, float4 color : COLOR0, float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 c = tex2D(TextureSampler, texCoord);
    return saturate((c - BloomThreshold) / (1 - BloomThreshold));
}

technique BloomExtract
{
    pass Pass0
    {
        PixelShader = compile ps_3_0 ExtractPS();
    }
}
