// Adds up weighted taps along one direction.

#define TAPS 15

float2 SampleOffsets[TAPS];
float SampleWeights[TAPS];

texture SourceTexture;
sampler TextureSampler : register(s0) = sampler_state { Texture = <SourceTexture>; };

float4 BlurPS(float4 position : SV_Position, float4 color : COLOR0, float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 c = 0;
    for (int i = 0; i < TAPS; i++)
        c += tex2D(TextureSampler, texCoord + SampleOffsets[i]) * SampleWeights[i];
    return c;
}

technique GaussianBlur
{
    pass Pass0
    {
        PixelShader = compile ps_3_0 BlurPS();
    }
}
