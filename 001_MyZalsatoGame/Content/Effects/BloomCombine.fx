// Adds the blurred glow (the drawn texture) to the scene (BaseTexture), each with its own intensity and
// saturation.

float BloomIntensity;
float BaseIntensity;
float BloomSaturation;
float BaseSaturation;

texture BloomTexture;
texture BaseTexture;
sampler BloomSampler : register(s0) = sampler_state { Texture = <BloomTexture>; };
sampler BaseSampler : register(s1) = sampler_state { Texture = <BaseTexture>; };

float4 Saturate(float4 color, float saturation)
{
    float grey = dot(color.rgb, float3(0.3, 0.59, 0.11));
    return lerp(grey, color, saturation);
}

float4 CombinePS(float4 position : SV_Position, float4 color : COLOR0, float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 bloom = Saturate(tex2D(BloomSampler, texCoord), BloomSaturation) * BloomIntensity;
    float4 base = Saturate(tex2D(BaseSampler, texCoord), BaseSaturation) * BaseIntensity;
    // The scene is darkened where it glows, so bright parts do not burn out.
    base *= 1 - saturate(bloom);
    return base + bloom;
}

technique BloomCombine
{
    pass Pass0
    {
        PixelShader = compile ps_3_0 CombinePS();
    }
}
