/*
 * Loads each data file of the game, by the asset name the game uses, through a bare ContentManager
 * rooted at the Content folder beside the test assembly. It checks the counts, pairings, orders
 * and ranges that the files must keep. Parallel lists must match in length, and enum-keyed entries
 * must cover every value exactly once. Ids and tagged strings looked up by name must be present
 * and well formed. Only data objects are loaded, and no game or fixture is involved. The class is
 * outside the "game" collection, so xUnit may run it alongside those tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using MotSTLibrary;
using ProjectMercury;
using Xunit;

namespace MotST.Tests
{
    // Every data file the program loads, by the names it uses, against the rules its code rests on.
    public class ContentTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own ContentManager and
        /// cache, with an empty service container.
        /// </summary>
        readonly ContentManager content = new ContentManager(new GameServiceContainer(), Path.Combine(AppContext.BaseDirectory, "Content"));

        /// <summary>
        /// These are the asset names of the five game-mode files that the pick-up test walks.
        /// </summary>
        static readonly string[] modeFiles = { "ArmadaModeXML", "GuvnorModeXML", "LastManStandingModeXML", "LootModeXML", "SinglePlayerModeXML" };

        [Fact]
        public void GameDataNamesSevenScenesAndOneShipOfEachType()
        {
            GameData gameData = content.Load<GameData>("Gamedata");
            Assert.Equal(7, gameData.sceneIDs.Count);
            List<shipName> types = gameData.shipDataLocations.Select(ship => content.Load<ShipData>(ship).shipType).ToList();
            // Both sides are sorted, so shipDataLocations must name exactly one file per shipName
            // value; a duplicate or missing type fails.
            Assert.Equal(Enum.GetValues(typeof(shipName)).Cast<shipName>().OrderBy(t => t), types.OrderBy(t => t));

            foreach (string ship in gameData.shipDataLocations)
            {
                ShipData data = content.Load<ShipData>(ship);
                Assert.True(data.soundIDs.Count >= 4);
                // Each ship must have at least as many cannon angles and positions as
                // numberOfCannons, and at least one positive and one negative angle.
                Assert.True(data.cannonAngles.Length >= data.numberOfCannons && data.cannonPositions.Length >= data.numberOfCannons);
                Assert.Contains(data.cannonAngles, angle => angle > 0);
                Assert.Contains(data.cannonAngles, angle => angle < 0);
            }
        }

        [Fact]
        public void ScenesHoldTheirContainerMusicAndBetweenThemEveryHazard()
        {
            // Hazard types are gathered across every scene, to be checked together at the end.
            List<string> hazardTypes = new List<string>();
            foreach (string id in content.Load<GameData>("Gamedata").sceneIDs)
            {
                SceneData scene = content.Load<SceneData>(id);
                Assert.NotEqual("", scene.containerModelName);
                Assert.NotEqual("", scene.sceneMusicName);
                Assert.Equal(scene.containerMeshNames.Count, scene.containerTextureNames.Count);
                // The range is inclusive, so 96 passes but 75 fails.
                Assert.InRange(scene.playRadius, 75.01f, 96);
                foreach (HazardData hazard in scene.hazards)
                {
                    hazardTypes.Add(hazard.hazardType);
                    Assert.True(hazard.soundNames.Count >= 2);
                    // For example, a lifetime of 10 with a range of 3 passes, and 3 with a range
                    // of 3 fails.
                    Assert.True(hazard.lifetime > hazard.lifetimeRange);
                }
            }
            // The hazards of all scenes together, sorted in ordinal order, must be exactly these
            // seven, each once; ordinal order puts capitalised names before droppingCube.
            Assert.Equal(new[] { "CherryBlossom", "FlyHazard", "LemonSlice", "SpoonHazard", "TeaStalk", "TeabagHazard", "droppingCube" }, hazardTypes.OrderBy(t => t, StringComparer.Ordinal));
        }

        [Fact]
        public void MenuDataHasEveryScreenOnceWithTheTextsTheMenusMatch()
        {
            MenuData menus = content.Load<MenuData>("./Menus/MenuDataXML");
            menuScreenType[] built = Enum.GetValues(typeof(menuScreenType)).Cast<menuScreenType>()
                .Except(new[] { menuScreenType.settingsMenu, menuScreenType.multiPlayerConfirmMenu, menuScreenType.tutorialMenu }).ToArray();
            Assert.Equal(built.OrderBy(t => t), menus.menuContent.Select(m => m.screenType).OrderBy(t => t));
            Assert.NotEmpty(menus.menuMusicNames);

            foreach (menuContent menu in menus.menuContent)
            {
                // Every menu must transition both on and off, start its on-transition at a
                // different X from where it rests, and have at least as many text and texture
                // positions as texts and textures.
                Assert.True(menu.hasTransitionOn && menu.hasTransitionOff);
                Assert.NotEqual(menu.stillPosition.X, menu.transitionOnStartPosition.X);
                Assert.True(menu.menuTextPositions.Count >= menu.menuText.Count);
                Assert.True(menu.extraTexturePositions.Count >= menu.extraTextures.Count);
            }
            // Single throws if a screen type is missing or listed twice.
            Func<menuScreenType, menuContent> screen = type => menus.menuContent.Single(m => m.screenType == type);
            // Equal compares in sequence, so these items must appear in exactly this order.
            Assert.Equal(new[] { "Multiplayer", "Singleplayer", "Tutorial", "Credits", "Exit" }, screen(menuScreenType.mainMenu).menuText);
            Assert.Equal(new[] { "Resume", "Controls", "Quit" }, screen(menuScreenType.pauseMenu).menuText);
            Assert.Equal(new[] { "Basics", "Bounty", "Game Modes", "Controls" }, screen(menuScreenType.tutorialChoicesMenu).menuText);
            Assert.True(screen(menuScreenType.multiPlayerPlayerSelectMenu).menuText.Count >= 4);
            foreach (menuScreenType page in new[] { menuScreenType.basicsTutorialMenu, menuScreenType.weaponsTutorialMenu, menuScreenType.gameModesTutorialMenu })
            {
                Assert.NotEmpty(screen(page).extraTextures);
            }

            List<string> select = screen(menuScreenType.multiPlayerGameSelectMenu).menuText;
            Assert.All(select, text => Assert.Contains("#", text));
            // Every game-select entry must contain '#'. Mode names come from entries starting
            // "GameMode#" by dropping those 9 characters, so "GameMode#Loot" gives "Loot".
            List<string> modes = select.Where(t => t.StartsWith("GameMode#")).Select(t => t.Substring(9)).ToList();
            Assert.Equal(new[] { "Armada", "Guvnor", "Last Man Standing", "Loot" }, modes.OrderBy(m => m, StringComparer.Ordinal));
            // There must be one "OptionTitle#" entry per mode.
            Assert.Equal(modes.Count, select.Count(t => t.StartsWith("OptionTitle#")));
            foreach (string mode in modes)
            {
                List<string> options = select.Where(t => t.StartsWith("Option#" + mode + "@")).ToList();
                Assert.NotEmpty(options);
                // Options take the form "Option#mode@number"; the text after the first '@' must
                // parse as a base-10 integer, so "Option#Loot@5" passes and "Option#Loot@five"
                // throws.
                Assert.All(options, option => Convert.ToInt32(option.Substring(option.IndexOf('@') + 1), 10));
            }
        }

        [Fact]
        public void EveryPickUpAModeSpawnsHasItsDataAndItsWeapon()
        {
            List<pickUpContents> pickUps = content.Load<PickUpData>("./PickUps/pickUpXML").pickUpData;
            WeaponCacheData weapons = content.Load<WeaponCacheData>("./Weapons/weaponData");
            HUDData hud = content.Load<HUDData>("./HUD/HUDContentXML");
            Assert.Contains(pickUps, p => p.pickUpType == PickUpType.Loot);
            Assert.Contains(pickUps, p => p.pickUpType == PickUpType.Health);
            Assert.Equal(4, hud.teaBagTextures.Count);
            Assert.Equal(4, hud.bonusTextures.Count);
            Assert.Equal(8, hud.specialTextures.Count);
            Assert.Contains(weapons.weaponData, w => w.weaponName == WeaponLabel.CannonBall);
            // No weapon entry may exist for KrakenBait or Seagull, and every weapon's rate of fire
            // must be positive.
            Assert.DoesNotContain(weapons.weaponData, w => w.weaponName == WeaponLabel.KrakenBait || w.weaponName == WeaponLabel.Seagull);
            Assert.True(weapons.generalWeaponSounds.Count >= 3);
            Assert.All(weapons.weaponData, w => Assert.True(w.rateOfFire > 0));

            foreach (string file in modeFiles)
            {
                GameModeData mode = content.Load<GameModeData>(file);
                // A mode with a non-zero chance for specials, bonuses or shots must list at least
                // one pick-up of that kind.
                Assert.True(mode.specialChance == 0 || mode.specialsAvailable.Count > 0);
                Assert.True(mode.bonusChance == 0 || mode.bonusAvailable.Count > 0);
                Assert.True(mode.shotChance == 0 || mode.shotsAvailable.Count > 0);
                foreach (PickUpType type in mode.specialsAvailable.Concat(mode.bonusAvailable).Concat(mode.shotsAvailable))
                {
                    // Assert.Single both requires exactly one pick-up entry for the type and
                    // returns it.
                    pickUpContents pickUp = Assert.Single(pickUps, p => p.pickUpType == type);
                    Assert.NotEqual("", pickUp.modelName);
                    if (pickUp.pickUpSuperType == PickUpSuperType.Shot || pickUp.pickUpSuperType == PickUpSuperType.Special)
                    {
                        // The cast to WeaponLabel goes by numeric value, so each shot or special
                        // PickUpType must share its number with a weapon entry's name.
                        Assert.Contains(weapons.weaponData, w => w.weaponName == (WeaponLabel)type);
                    }
                    if (pickUp.pickUpSuperType == PickUpSuperType.Bonus || pickUp.pickUpSuperType == PickUpSuperType.Shot)
                    {
                        // Bonus and shot pick-ups need a positive duration.
                        Assert.True(pickUp.duration > 0);
                    }
                }
            }
            // Loot and Guvnor must keep the health chance below 100.
            Assert.True(content.Load<GameModeData>("LootModeXML").healthChance < 100);
            Assert.True(content.Load<GameModeData>("GuvnorModeXML").healthChance < 100);
        }

        [Fact]
        public void SinglePlayerHasALevelForEachDifficultyWithWavesThatAddUp()
        {
            SinglePlayerLevelData levels = content.Load<SinglePlayerLevelData>("singlePlayerXML");
            for (int difficulty = 1; difficulty <= 7; difficulty++)
            {
                // Each difficulty from 1 to 7 needs at least one level.
                Assert.Contains(levels.levels, level => level.difficulty == difficulty);
            }
            foreach (levelData level in levels.levels)
            {
                // numberOfWaves must be at least 1 and no more than the number of levelWaves
                // entries.
                Assert.True(level.numberOfWaves >= 1 && level.levelWaves.Count >= level.numberOfWaves);
                foreach (waveData wave in level.levelWaves)
                {
                    // totalNumberOfShips must equal the sum of waveShipNumbers, so numbers 3 and 2
                    // need a total of 5; ship types, weapons and life modifiers are parallel lists
                    // of the same length.
                    Assert.Equal(wave.waveShipNumbers.Sum(), wave.totalNumberOfShips);
                    Assert.Equal(wave.waveShipTypes.Count, wave.waveShipWeapons.Count);
                    Assert.Equal(wave.waveShipTypes.Count, wave.waveShipLifeModifiers.Count);
                }
                // A boss with minions must allow at least one of them on screen.
                Assert.True(level.boss.maxMinions == 0 || level.boss.maxMinionsOnScreen >= 1);
            }
        }

        [Fact]
        public void EffectsShipEffectsAndModifiersHaveEveryIdTheCodeLooksUp()
        {
            Assert.Equal(new[] { "BButton", "Explosion" }, content.Load<AnimatedPointSpriteData>("./Effects/AnimatedPointSpriteXML").IDs.OrderBy(id => id, StringComparer.Ordinal));
            BonusPointSpriteData bonus = content.Load<BonusPointSpriteData>("./Effects/BonusPointSpriteXML");
            // Sprite types and texture names pair by index, and no type may appear twice.
            Assert.Equal(bonus.bonusPointSpriteTypes.Count, bonus.bonusPointSpriteTextureNames.Count);
            Assert.Equal(bonus.bonusPointSpriteTypes.Count, bonus.bonusPointSpriteTypes.Distinct().Count());

            ParticleEffectData particles = content.Load<ParticleEffectData>("./Effects/ParticleEffects");
            // This compares in order: smoke, then heavySmoke, with one texture name per id.
            Assert.Equal(new[] { particleEffectIdentifier.smoke, particleEffectIdentifier.heavySmoke }, particles.particleIDs);
            Assert.Equal(particles.particleIDs.Count, particles.particleEffectTextureNames.Count);
            foreach (string path in particles.particleEffectXMLPaths)
            {
                // Each listed XML path must load as a ParticleEffect with at least one emitter.
                Assert.NotEmpty(content.Load<ParticleEffect>(path).Emitters);
            }

            List<ShipEffectData> effects = content.Load<ShipEffectCacheData>("./Ships/ShipEffects/shipEffectData").effectData;
            // The four ship effects must appear in exactly this order.
            Assert.Equal(new[] { shipEffect.guvnor, shipEffect.shark, shipEffect.ninja, shipEffect.squid }, effects.Select(e => e.shipEffectType));
            Assert.All(effects, e => Assert.True(e.interval > 0 && e.removeTarget >= 1));

            List<shipModifierContent> modifiers = content.Load<ShipSpeedModifierData>(@"./Ships/ShipBonus/ShipModifierDataXML").shipSpeedModifierData;
            // Enum.GetValues gives the values sorted, and the modifiers are sorted to match, so
            // there must be exactly one entry per modifierVisualType.
            Assert.Equal(Enum.GetValues(typeof(modifierVisualType)).Cast<modifierVisualType>(), modifiers.Select(m => m.modifierType).OrderBy(t => t));
            Assert.NotEqual("", content.Load<GuvnorData>(@"./Ships/ShipEffects/Guvnor/GuvnorDataXML").collectedSoundName);
        }
    }
}
