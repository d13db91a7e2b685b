// Parallel-split shadow maps. CreateShadow writes the depth seen from the light into the shadow
// map of one split; ApplyShadow draws the scene lit by one directional light and textured, darkened
// where a split's shadow map shows something nearer the light.

#define MAX_SPLITS 4

float4x4 World;
float4x4 View;
float4x4 Projection;

// CreateShadow: the light's view and projection for the split being rendered.
float4x4 LightViewProjection;

// ApplyShadow: each split's light view and projection, and the view depth where each split ends.
float4x4 LightViewProjections[MAX_SPLITS];
float4 SplitDistances;
float SplitCount;
float DepthBias;

float3 LightDirection;
float3 LightDiffuseColor;
float3 LightSpecularColor;
float3 AmbientLightColor;
float3 EyePosition;
float SpecularPower;
float DiffuseTextureEnabled;

texture DiffuseTexture;
sampler DiffuseSampler = sampler_state
{
    Texture = <DiffuseTexture>;
    MinFilter = Linear; MagFilter = Linear; MipFilter = Linear;
    AddressU = Wrap; AddressV = Wrap;
};

texture ShadowMap0;
texture ShadowMap1;
texture ShadowMap2;
texture ShadowMap3;
sampler ShadowSampler0 = sampler_state { Texture = <ShadowMap0>; MinFilter = Point; MagFilter = Point; MipFilter = None; AddressU = Clamp; AddressV = Clamp; };
sampler ShadowSampler1 = sampler_state { Texture = <ShadowMap1>; MinFilter = Point; MagFilter = Point; MipFilter = None; AddressU = Clamp; AddressV = Clamp; };
sampler ShadowSampler2 = sampler_state { Texture = <ShadowMap2>; MinFilter = Point; MagFilter = Point; MipFilter = None; AddressU = Clamp; AddressV = Clamp; };
sampler ShadowSampler3 = sampler_state { Texture = <ShadowMap3>; MinFilter = Point; MagFilter = Point; MipFilter = None; AddressU = Clamp; AddressV = Clamp; };

struct VertexInput
{
    float4 Position : POSITION0;
    float3 Normal : NORMAL0;
    float2 TexCoord : TEXCOORD0;
};

struct DepthOutput
{
    float4 Position : POSITION0;
    float2 Depth : TEXCOORD0;
};

DepthOutput CreateShadowVS(VertexInput input)
{
    DepthOutput output;
    output.Position = mul(mul(input.Position, World), LightViewProjection);
    output.Depth = output.Position.zw;
    return output;
}

float4 CreateShadowPS(DepthOutput input) : COLOR0
{
    return float4(input.Depth.x / input.Depth.y, 0, 0, 1);
}

struct SceneOutput
{
    float4 Position : POSITION0;
    float2 TexCoord : TEXCOORD0;
    float3 Normal : TEXCOORD1;
    float4 WorldPosition : TEXCOORD2;
    float ViewDepth : TEXCOORD3;
};

SceneOutput ApplyShadowVS(VertexInput input)
{
    SceneOutput output;
    float4 worldPosition = mul(input.Position, World);
    float4 viewPosition = mul(worldPosition, View);
    output.Position = mul(viewPosition, Projection);
    output.TexCoord = input.TexCoord;
    output.Normal = mul(input.Normal, (float3x3)World);
    output.WorldPosition = worldPosition;
    output.ViewDepth = -viewPosition.z;
    return output;
}

// 1 when the point is lit, 0 when the shadow map shows something between it and the light.
float Lit(sampler shadowSampler, float4x4 lightViewProjection, float4 worldPosition)
{
    float4 light = mul(worldPosition, lightViewProjection);
    light.xyz /= light.w;
    float2 uv = float2(0.5f + light.x * 0.5f, 0.5f - light.y * 0.5f);
    if (uv.x < 0 || uv.x > 1 || uv.y < 0 || uv.y > 1)
        return 1;
    return light.z - DepthBias <= tex2D(shadowSampler, uv).r ? 1 : 0;
}

float4 ApplyShadowPS(SceneOutput input) : COLOR0
{
    float lit;
    if (input.ViewDepth <= SplitDistances.x || SplitCount < 1.5f)
        lit = Lit(ShadowSampler0, LightViewProjections[0], input.WorldPosition);
    else if (input.ViewDepth <= SplitDistances.y || SplitCount < 2.5f)
        lit = Lit(ShadowSampler1, LightViewProjections[1], input.WorldPosition);
    else if (input.ViewDepth <= SplitDistances.z || SplitCount < 3.5f)
        lit = Lit(ShadowSampler2, LightViewProjections[2], input.WorldPosition);
    else
        lit = Lit(ShadowSampler3, LightViewProjections[3], input.WorldPosition);

    float3 normal = normalize(input.Normal);
    float3 toLight = -normalize(LightDirection);
    float diffuse = saturate(dot(normal, toLight));
    float3 toEye = normalize(EyePosition - input.WorldPosition.xyz);
    float specular = diffuse > 0 ? pow(saturate(dot(reflect(-toLight, normal), toEye)), SpecularPower) : 0;

    float4 color = DiffuseTextureEnabled > 0.5f ? tex2D(DiffuseSampler, input.TexCoord) : float4(1, 1, 1, 1);
    color.rgb *= AmbientLightColor + LightDiffuseColor * diffuse * (0.4f + 0.6f * lit);
    color.rgb += LightSpecularColor * specular * lit;
    return color;
}

technique CreateShadow
{
    pass Pass0
    {
        VertexShader = compile vs_3_0 CreateShadowVS();
        PixelShader = compile ps_3_0 CreateShadowPS();
    }
}

technique ApplyShadow
{
    pass Pass0
    {
        VertexShader = compile vs_3_0 ApplyShadowVS();
        PixelShader = compile ps_3_0 ApplyShadowPS();
    }
}
