// Game code names the tag constants as Tags.X; they live in UnityConstants.Tags.
global using Tags = UnityConstants.Tags;
