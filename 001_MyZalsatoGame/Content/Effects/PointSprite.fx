// Unlit: the diffuse map's colour, cut out where the alpha map is dark, faded by Opacity.

float4x4 World;
float4x4 View;
float4x4 Projection;
float Opacity;

texture DiffuseMap;
texture AlphaMap;
sampler DiffuseSampler = sampler_state { Texture = <DiffuseMap>; MinFilter = Linear; MagFilter = Linear; MipFilter = Linear; AddressU = Wrap; AddressV = Wrap; };
sampler AlphaSampler = sampler_state { Texture = <AlphaMap>; MinFilter = Linear; MagFilter = Linear; MipFilter = Linear; AddressU = Wrap; AddressV = Wrap; };

struct VertexOutput
{
    float4 Position : POSITION0;
    float2 TexCoord : TEXCOORD0;
};

VertexOutput UnlitVS(float4 position : POSITION0, float2 texCoord : TEXCOORD0)
{
    VertexOutput output;
    output.Position = mul(mul(mul(position, World), View), Projection);
    output.TexCoord = texCoord;
    return output;
}

float4 UnlitPS(VertexOutput input) : COLOR0
{
    float alpha = tex2D(AlphaSampler, input.TexCoord).r * Opacity;
    clip(alpha - 0.5f);
    return float4(tex2D(DiffuseSampler, input.TexCoord).rgb, alpha);
}

technique Unlit
{
    pass Pass0
    {
        VertexShader = compile vs_3_0 UnlitVS();
        PixelShader = compile ps_3_0 UnlitPS();
    }
}
